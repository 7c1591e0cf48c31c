/*
 * Hosts the home-screen balances view: a header and a progress circle created up front, plus a
 * list the caller supplies later. IsReady drives the transitions. Going not-ready asks the
 * animation manager to animate balances out and shows the progress circle 350 ms later. Going
 * ready animates them back in. Layout is skipped while no manager is set or it is animating.
 * PositionViews stacks the header over the list and centres the progress circle.
 */
using System;
using Android.Runtime;
using Android.Views;
using Dorladex.Controls.Specialized;
using Dorladex.Models;

namespace Dorladex.Controls.Specialized
{
	internal class MBHomeScreenBalancesPanel : MBView
	{
		#region Constructors

		public MBHomeScreenBalancesPanel()
		{
			InitializeTheme();
		}

		public MBHomeScreenBalancesPanel(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		#endregion

		#region Variables

		private MBHomeScreenAnimationManager animations;
		private MBBalanceShardHeader header;
		private MBBalanceShardTableView list;
		private MBProgressCircle progress;
		private bool isReady;
		private BalanceShardRangeType selectedType;
		private BalanceShardRangeType previousSelectedType;

		#endregion

		#region Properties

		public MBHomeScreenAnimationManager AnimationManager
		{
			get { return animations; }
			// Assigning a manager while already ready plays the in-animation at once, so a panel
			// that became ready before a manager existed still animates in.
			set
			{
				if (animations == value)
					return;
				
				animations = value;
				if (animations != null && isReady)
					animations.AnimateBalancesIn();
			}
		}

		public BalanceShardRangeType SelectedType
		{
			get { return selectedType; }
			// previousSelectedType changes only on a real change: setting A, then B, then B again
			// leaves previous at A.
			set
			{
				if (selectedType == value)
					return;
				
				previousSelectedType = selectedType;
				selectedType = value;
			}
		}

		public BalanceShardRangeType PreviousSelectedType
		{
			get { return previousSelectedType; }
		}
		
		public bool IsReady
		{
			get { return isReady; }
			set
			{
				if (isReady == value)
					return;
				
				isReady = value;
				
				if (isReady == false)
				{
					// The progress circle appears only if the panel is still not ready 350 ms
					// later. The disposed check matters because OnDisposed sets progress to null.
					PostDelayed(() =>
					{
						if (IsDisposed || isReady)
							return;

						progress.Opacity = 1f;
						progress.SetVisibility(true);
					}, 350L);

					// Both branches check animations for null, since AnimationManager may not be
					// set yet.
					if (animations != null)
						animations.AnimateBalancesOut();
				}
				else if (animations != null)
				{
					animations.AnimateBalancesIn();
				}
			}
		}

		public MBProgressCircle Progress
		{
			get { return progress; }
		}

		public MBBalanceShardHeader Header
		{
			get { return header; }
		}

		public MBBalanceShardTableView List
		{
			get { return list; }
		}

		#endregion

		#region Public Methods

		public void AddTypePivot(MBShardPivot pivot)
		{
			// Relies on the header created in InitializeTheme, so only the parameterless
			// constructor prepares the panel for these calls.
			header.AddTypePivot(pivot);
			SetNeedsDisplay();
		}

		public void AddBar(MBShardBar bar)
		{
			header.AddBar(bar);
			SetNeedsDisplay();
		}

		public void AddList(MBBalanceShardTableView table)
		{
			list = table;
			list.Opacity = 0f;
			// The list goes in at child index 0, ahead of the header and progress circle added in
			// InitializeTheme. It starts transparent until revealed.
			InsertSubview(list, 0);
			SetNeedsLayout();
		}

		/// <summary>
		/// Does nothing until AddList has run. Example: frame height 600 at y 0 with a header
		/// measuring 120 puts the list at y 120 with height 480. The progress circle is centred in
		/// the whole frame, not just the list area.
		/// </summary>
		public void PositionViews()
		{
			if (list == null)
				return;

			MBRectangleF frame = GetRelativeFrame();
			MBSizeF size = frame.Size;
			MBPointF origin = frame.Location;

			MBSizeF headerSize = header.Measure(size);
			header.SetFrame(new MBRectangleF(origin.X, origin.Y, headerSize.Width, headerSize.Height));
			origin.Y += headerSize.Height;

			MBSizeF progressSize = progress.Measure(size);
			// Clearing translations makes each view sit exactly at the frame set here.
			progress.TranslationY = 0f;
			progress.SetFrame(new MBRectangleF(frame.Width.Center(progressSize.Width),
				frame.Height.Center(progressSize.Height), progressSize.Width, progressSize.Height));

			list.TranslationX = 0f;
			list.SetFrame(new MBRectangleF(origin.X, origin.Y, frame.Width, frame.Height - origin.Y));
		}

		#endregion

		#region Protected Methods

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			return size;
		}

		protected override void OnLayout(bool changed)
		{
			// With no manager, or while it is animating, views keep their current frames.
			if (animations == null || animations.IsAnimating)
				return;
			
			PositionViews();
		}

		/// <summary>
		/// Disposes only the header and progress circle it created itself; the list supplied
		/// through AddList is left alone.
		/// </summary>
		protected override void OnDisposed()
		{
			if (header != null)
			{
				header.RemoveFromSuperview();
				header.Dispose();
				header = null;
			}

			if (progress != null)
			{
				progress.RemoveFromSuperview();
				progress.Dispose();
				progress = null;
			};

			base.OnDisposed();
		}

		#endregion

		#region Private Methods

		private void InitializeTheme()
		{
			header = new MBBalanceShardHeader();
			AddSubview(header);

			progress = new MBProgressCircle
				       {SquareSize = MBMetrics.Scale(55), Stroke = MBMetrics.Scale(6)};
			progress.SetVisibility(true);
			AddSubview(progress);
		}

		#endregion
	}
}
