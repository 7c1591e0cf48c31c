/*
 * Hosts the home-screen bills view: a bill shard header and progress circle created up front, plus
 * a caller-supplied list. IsReady drives the in and out animations, with a delayed progress circle
 * while not ready. Calendar and timeline switches are copied into the header. Once the panel is
 * ready and has a manager, they are also carried out. The calendar swap is animated only while
 * IsPanelVisible is true and is applied instantly otherwise. PositionViews and the layout gate
 * follow the balances panel: header on top, list filling the rest, progress centred.
 */
using System;
using Android.Runtime;
using Android.Views;
using Dorladex.Controls.Specialized;
using Dorladex.Models;

namespace Dorladex.Controls.Specialized
{
	internal class MBHomeScreenBillsPanel : MBView
	{
		#region Constructors

		public MBHomeScreenBillsPanel()
		{
			InitializeTheme();
		}

		public MBHomeScreenBillsPanel(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		#endregion

		#region Variables

		private bool isReady;
		private bool isCalendarVisible;
		private bool isTimelineVisible;
		private bool isPanelVisible;
		private MBHomeScreenAnimationManager animations;
		private MBBillShardHeader header;
		private MBBillShardTableView list;
		private MBProgressCircle progress;
		private DateTime selectedDate;
		private DateTime previousSelectedDate;

		#endregion

		#region Properties

		public MBHomeScreenAnimationManager AnimationManager
		{
			get { return animations; }
			set
			{
				if (animations == value)
					return;
				
				// A ready panel plays the bills in-animation as soon as a manager arrives.
				animations = value;
				if (animations != null && isReady)
					animations.AnimateBillsIn();
			}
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
					// After 350 ms the progress circle shows unless the panel became ready again
					// or was disposed, which nulls progress.
					PostDelayed(() =>
					{
						if (IsDisposed || isReady)
							return;

						progress.Opacity = 1f;
						progress.SetVisibility(true);
					}, 350L);

					// animations is checked for null here, as in the ready branch.
					if (animations != null)
						animations.AnimateBillsOut();
				}
				else if (animations != null)
				{
					animations.AnimateBillsIn();
				}
			}
		}

		public bool IsCalendarVisible
		{
			get { return isCalendarVisible; }
			set
			{
				if (isCalendarVisible == value)
					return;
				
				isCalendarVisible = value;
				// The header is told first so its next measure already reflects the change. When
				// not ready or without a manager, only the flags change.
				header.IsCalendarVisible = value;

				if (isReady && animations != null)
				{
					if (isCalendarVisible)
					{
						if (isPanelVisible)
						{
							animations.AnimateBillsCalendarIn();
						}
						else
						{
							// Instant switch: the calendar is shown and the bar and timeline are
							// hidden. AddCalendar must have run, since header.Calendar is used
							// without a null check.
							header.Calendar.Opacity = 1f;
							header.Calendar.SetVisibility(true);

							MBShardBar bar = header.Bar;
							if (bar != null)
								bar.SetVisibility(false);

							MBBillShardTimeline timeline = header.Timeline;
							if (timeline != null)
								timeline.SetVisibility(false);
						}
					}
					else
					{
						if (isPanelVisible)
						{
							animations.AnimateBillsCalendarOut();
						}
						else
						{
							// Instant switch back: whichever of bar or timeline the header's
							// timeline flag selects is made opaque and visible, and the calendar
							// is hidden.
							MBShardBar bar = header.Bar;
							if (bar != null && header.IsTimelineVisible == false)
							{
								bar.Opacity = 1f;
								bar.SetVisibility(true);
							}

							MBBillShardTimeline timeline = header.Timeline;
							if (timeline != null && header.IsTimelineVisible == true)
							{
								timeline.Opacity = 1f;
								timeline.SetVisibility(true);
							}

							header.Calendar.SetVisibility(false);
						}
					}
				}
			}
		}

		public bool IsTimelineVisible
		{
			get { return isTimelineVisible; }
			set
			{
				if (isTimelineVisible == value)
					return;
				
				isTimelineVisible = value;
				header.IsTimelineVisible = value;

				if (isReady && animations != null)
				{
					// Unlike the calendar, the timeline switch is always animated once the panel
					// is ready and has a manager, whatever IsPanelVisible says.
					if (header.IsTimelineVisible)
					{
						animations.AnimateTimelineIn();
					}
					else
					{
						animations.AnimateTimelineOut();
					}
				}
			}
		}

		public bool IsPanelVisible
		{
			get { return isPanelVisible; }
			set
			{
				if (isPanelVisible == value)
					return;
				
				// Only stored; IsCalendarVisible reads it to choose between an animated and an
				// instant switch.
				isPanelVisible = value;
			}
		}

		public DateTime SelectedDate
		{
			get { return selectedDate; }
			set
			{
				if (selectedDate == value)
					return;
				
				// Like the balances panel's type, the previous date moves only on a real change.
				previousSelectedDate = selectedDate;
				selectedDate = value;
			}
		}

		public DateTime PreviousSelectedDate
		{
			get { return previousSelectedDate; }
		}

		public MBBillShardHeader Header
		{
			get { return header; }
		}

		public MBBillShardTableView List
		{
			get { return list; }
		}

		public MBProgressCircle Progress
		{
			get { return progress; }
		}

		#endregion

		#region Public Methods

		public void AddMonthPivot(MBShardPivot view)
		{
			header.AddMonthPivot(view);
			SetNeedsLayout();
		}

		public void AddBar(MBShardBar view)
		{
			header.AddBar(view);
			SetNeedsLayout();
		}

		public void AddTimeline(MBBillShardTimeline view)
		{
			header.AddTimeline(view);
			SetNeedsLayout();
		}

		public void AddCalendar(MBBillShardCalendar view)
		{
			header.AddCalendar(view);
			SetNeedsLayout();
		}

		/// <summary>
		/// The list goes in at child index 0, ahead of the header and progress circle, and starts
		/// transparent.
		/// </summary>
		public void AddList(MBBillShardTableView view)
		{
			list = view;
			list.Opacity = 0f;
			InsertSubview(list, 0);
			SetNeedsLayout();
		}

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

			// The progress circle is centred in the whole frame with its translation cleared. The
			// list then fills from the header's bottom to the frame's bottom.
			MBSizeF progressSize = progress.Measure(size);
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
			// Views are not moved while the manager is animating or absent.
			if (animations == null || animations.IsAnimating)
				return;
			
			PositionViews();
		}

		/// <summary>
		/// The list from AddList is not disposed here; only the header and progress circle are.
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
			header = new MBBillShardHeader();
			AddSubview(header);

			progress = new MBProgressCircle
				       {SquareSize = MBMetrics.Scale(55), Stroke = MBMetrics.Scale(6)};
			progress.SetVisibility(true);
			AddSubview(progress);
		}

		#endregion
	}
}
