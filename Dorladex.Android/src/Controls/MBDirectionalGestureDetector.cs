/*
 * Gesture detector that pairs a directional listener with an MBDirectionalGestureDetectorImpl and
 * exposes the impl's switch for splitting scrolls and flings by axis.
 */
using Android.Views;

namespace Dorladex.Controls
{
	internal class MBDirectionalGestureDetector : MBGestureDetector
	{
		public MBDirectionalGestureDetector(IMBDirectionalGestureDetectorListener listener)
			: base(listener, new MBDirectionalGestureDetectorImpl(listener))
		{
		}

		public bool IsDirectionalityEnabled
		{
			get
			{
				return Impl.IsDirectionalityEnabled;
			}
			set
			{
				Impl.IsDirectionalityEnabled = value;
			}
		}

		/// <summary>
		/// The cast always succeeds because the constructor passes an
		/// MBDirectionalGestureDetectorImpl to the base.
		/// </summary>
		protected MBDirectionalGestureDetectorImpl Impl
		{
			get
			{
				return (MBDirectionalGestureDetectorImpl)base.Impl;
			}
		}
	}
}
