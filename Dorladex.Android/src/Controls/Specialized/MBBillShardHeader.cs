/*
 * Lays out the bill shard header: a month pivot on top, with a bar, a timeline and a calendar all
 * placed directly beneath it at the same spot. Each lower view comes in through its Add method
 * transparent and hidden. The owning panel reveals them and sets the visibility flags. OnMeasure
 * reads those flags to pick which single lower view adds to the height. Expanding and collapsing
 * fade the pivot and, when the bar is the view in use, highlight its selected graph item. Touches
 * go to the pivot.
 */
using System;
using Android.Runtime;

namespace Dorladex.Controls.Specialized
{
	internal class MBBillShardHeader : MBView
	{
		#region Constructors

		public MBBillShardHeader()
		{
			InitializeTheme();
		}

		public MBBillShardHeader(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		#endregion

		#region Variables

		private static readonly float SpacingTimeline = MBMetrics.Scale(25f);
		private MBShardPivot pivot;
		private MBShardBar bar;
		private MBBillShardTimeline timeline;
		private MBBillShardCalendar calendar;
		private bool isCalendarVisible;
		private bool isTimelineVisible;
		private bool isExpanded;

		#endregion

		#region Properties

		public MBShardPivot Pivot
		{
			get { return pivot; }
		}

		public MBShardBar Bar
		{
			get { return bar; }
		}

		public MBBillShardTimeline Timeline
		{
			get { return timeline; }
		}

		public MBBillShardCalendar Calendar
		{
			get { return calendar; }
		}

		/// <summary>
		/// Setting this only records the flag for OnMeasure and the expand/collapse checks; the
		/// calendar's own opacity and visibility are changed by whoever owns the header.
		/// </summary>
		public bool IsCalendarVisible
		{
			get { return isCalendarVisible; }
			set { isCalendarVisible = value; }
		}

		public bool IsTimelineVisible
		{
			get { return isTimelineVisible; }
			set { isTimelineVisible = value; }
		}
		
		#endregion

		#region Public Methods

		public void AddMonthPivot(MBShardPivot view)
		{
			pivot = view;
			AddSubview(pivot);
			SetNeedsLayout();
		}

		public void AddBar(MBShardBar view)
		{
			bar = view;
			// The bar starts fully transparent and hidden, like the timeline and calendar; only
			// the pivot is visible as soon as it is added.
			bar.Opacity = 0f;
			bar.SetVisibility(false);
			AddSubview(bar);
			SetNeedsLayout();
		}

		public void AddTimeline(MBBillShardTimeline view)
		{
			timeline = view;
			timeline.Opacity = 0f;
			timeline.SetVisibility(false);
			AddSubview(timeline);
			SetNeedsLayout();
		}

		public void AddCalendar(MBBillShardCalendar view)
		{
			calendar = view;
			calendar.Opacity = 0f;
			calendar.SetVisibility(false);
			AddSubview(calendar);
			SetNeedsLayout();
		}

		/// <summary>
		/// The isExpanded guard makes repeated calls a no-op. The pivot must already have been
		/// added, since it is dereferenced without a check.
		/// </summary>
		public void OnShardExpanded()
		{
			if (isExpanded)
				return;

			isExpanded = true;
			// The highlight applies only when the bar is the lower view in use, meaning neither
			// the calendar nor the timeline is flagged visible.
			if (isCalendarVisible == false && bar != null && isTimelineVisible == false)
				bar.SetSelectedGraphItemHighlighted(true);

			pivot.SetIsFaded(true);
		}

		public void OnShardCollapsed()
		{
			if (isExpanded == false)
				return;

			isExpanded = false;
			if (isCalendarVisible == false && bar != null && isTimelineVisible == false)
				bar.SetSelectedGraphItemHighlighted(false);

			pivot.SetIsFaded(false);
		}

		#endregion

		#region Event Handlers

		protected override bool OnTouchEvent(MBTouchEvent e)
		{
			// Keeps the parent from taking over the rest of this gesture so the pivot keeps
			// getting it; returns false when no pivot exists.
			Parent.RequestDisallowInterceptTouchEvent(true);
			return (pivot != null && pivot.OnTouch(e));
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Height is the pivot height plus at most one lower view, tried in order: calendar, bar,
		/// timeline. Example: calendar off, timeline off, bar measuring 40 gives PivotHeight + 40.
		/// If the timeline is flagged on but was never added, only PivotHeight is returned.
		/// </summary>
		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			float height = MBShardPivot.PivotHeight;

			if (isCalendarVisible)
			{
				height += MBBillShardCalendar.CalendarHeight;
			}
			else if (bar != null && IsTimelineVisible == false)
			{
				MBSizeF s = bar.Measure(size);
				height += s.Height;
			}
			else if (timeline != null && IsTimelineVisible == true)
			{
				MBSizeF s = timeline.Measure(size);
				height += s.Height;
			}

			return new MBSizeF(size.Width, height);
		}

		protected override void OnLayout(bool changed)
		{
			// Layout waits until the pivot, the calendar and at least one of bar or timeline
			// exist.
			if ((bar == null && timeline == null) || calendar == null || pivot == null)
				return;

			MBRectangleF frame = GetRelativeFrame();
			MBSizeF pivotSize = pivot.Measure(frame.Size);
			MBSizeF calendarSize = calendar.Measure(frame.Size);

			// The bar, timeline and calendar below all start at y = pivotSize.Height and overlap,
			// so visibility alone decides which one shows.
			pivot.SetFrame(new MBRectangleF(0f, 0f, pivotSize.Width, pivotSize.Height));

			// The bar and the timeline are each measured here only if they have been added. The
			// guard above lets through the case where only one of them exists.
			if (bar != null)
			{
				MBSizeF barSize = bar.Measure(frame.Size);
				bar.SetFrame(new MBRectangleF(0f, pivotSize.Height, barSize.Width, barSize.Height));
			}

			if (timeline != null)
			{
				MBSizeF timelineSize = timeline.Measure(frame.Size);
				timeline.SetFrame(new MBRectangleF(0f, pivotSize.Height, timelineSize.Width, timelineSize.Height));
			}

			calendar.SetFrame(new MBRectangleF(0f, pivotSize.Height, calendarSize.Width, calendarSize.Height));
		}

		#endregion

		#region Private Methods

		private void InitializeTheme()
		{
			SetBackground(Colors.AppBackground);
		}

		#endregion
	}
}
