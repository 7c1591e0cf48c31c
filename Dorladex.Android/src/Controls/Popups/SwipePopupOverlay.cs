/*
 * Popup whose content is a SwipePanel with a theme-coloured dot indicator, filled through Add.
 * AnalyticsName and its binding are forwarded to the panel, and the binding is disposed on
 * teardown.
 */
using System;
using Dorladex.Data;

namespace Dorladex.Controls.Popups
{
	internal class SwipePopupOverlay : SimplePopupOverlay
	{
		public SwipePopupOverlay()
		{
			InitializeTheme();
		}

		public string AnalyticsName
		{
			get { return analyticsName; }
			set
			{
				if (analyticsName == value)
				{
					return;
				}

				analyticsName = value;
				// Forwarding is skipped while swipePanel is null; the field keeps the name either
				// way.
				if (swipePanel != null)
				{
					swipePanel.AnalyticsName = value;
				}

				OnPropertyChanged("AnalyticsName");
			}
		}

		public Binding AnalyticsNameBinding
		{
			get { return analyticsNameBinding; }
			set
			{
				if (analyticsNameBinding == value)
				{
					return;
				}

				if (analyticsNameBinding != null)
				{
					analyticsNameBinding.Dispose();
				}
				analyticsNameBinding = value;
				if (analyticsNameBinding != null)
				{
					analyticsNameBinding.Target = this;
					analyticsNameBinding.TargetPath = "AnalyticsName";

					analyticsNameBinding.UpdateTarget();
				}

				OnPropertyChanged("AnalyticsNameBinding");
			}
		}

		public void Add(SwipePanelItem item)
		{
			swipePanel.AddPanel(item);
		}

		/// <summary>
		/// Called from the constructor, so an override runs before the subclass's own constructor
		/// body and cannot rely on its fields.
		/// </summary>
		protected virtual SwipePanel CreateSwipePanel()
		{
			return new SwipePanel
			{
				IndicatorDotColor = Colors.Theme,
				IndicatorHeight = MBMetrics.Scale(30f)
			};
		}

		protected override void OnDisposed()
		{
			AnalyticsNameBinding = null;

			base.OnDisposed();
		}

		#region Theme

		private void InitializeTheme()
		{
			swipePanel = CreateSwipePanel();
			AddContent(swipePanel);
		}

		#endregion

		#region Fields

		private SwipePanel swipePanel;
		private String analyticsName;
		private Binding analyticsNameBinding;

		#endregion
	}

	/// <summary>
	/// View type for swipe popups, with a constructor that wraps an existing native peer.
	/// </summary>
	internal class MBSwipePopupOverlay : MBSimplePopupOverlay
	{
		public MBSwipePopupOverlay()
		{
		}

		public MBSwipePopupOverlay(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}
	}
}
