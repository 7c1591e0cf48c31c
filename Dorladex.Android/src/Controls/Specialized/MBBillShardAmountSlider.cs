/*
 * Provides three custom-drawn views: an amount slider, a notice made of a label with an optional
 * button, and a horizontally scrolling strip of days for picking a date. The slider splits its
 * track at a middle point into a min-to-mid segment and a mid-to-max segment, and each segment has
 * its own step amount. Its property setters recompute the segments, OnLayout caches the track and
 * places the thumb, and touch handlers change the value and report it through a posted
 * AmountChanged event. The date picker passes touches to a gesture detector. The detector's scroll
 * and fling callbacks move a pixel offset, and the drawing code and tap hit-testing both work out
 * days from that offset.
 */
namespace Dorladex.Controls.Specialized
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Android.Graphics;
    using Android.Text;
    using Android.Text.Method;
    using Android.Text.Style;
    using Android.Views;
    using Android.Views.Animations;
    using Dorladex;
    using Dorladex.Controls;
    using Dorladex.Models;
    using Dorladex.Resources;

    /// <summary>
    /// Maps a decimal amount onto a track. Min is at the left edge, the middle amount is at
    /// midPoint and max is at the right edge. Continuous mode moves the value in steps of each
    /// segment's interval, and Step mode snaps it to min, mid or max.
    /// </summary>
    internal class MBBillShardAmountSlider : MBView
    {
        /// <summary>
        /// Scaled thickness of the track bar; DrawLine also uses it to place the tick lines.
        /// </summary>
        private static readonly float TrackHeight = MBMetrics.Scale(3);
        /// <summary>
        /// Only its Y is read in this class. It is the vertical center of the track and the base
        /// for the tick lines.
        /// </summary>
        private static readonly MBPointF ThumbCenter = new MBPointF(MBMetrics.Scale(14f), MBMetrics.Scale(16f));
        private MBBillShardAmountSliderMode mode;
        private MBColor textColor;
        private MBColor lineColor;

        private decimal minValue;
        private decimal midValue;
        /// <summary>
        /// Holds midValue while the middle is enabled, and otherwise the halfway amount between min
        /// and max. All segment and thumb math reads this field rather than midValue.
        /// </summary>
        private decimal midValueOrDefault;
        /// <summary>
        /// Set only by the MidValue setter: a negative MidValue disables the middle, and zero keeps
        /// it enabled.
        /// </summary>
        private bool midEnabled;
        private decimal maxValue;

        private string minText;
        private string maxText;
        private string midText;

        private decimal value;
        /// <summary>
        /// Amount added or removed per step in each segment, taken from GetContinuousInterval.
        /// </summary>
        private decimal intervalMinMid;
        private decimal intervalMidMax;
        /// <summary>
        /// Amount covered by each segment, measured from min to the middle and from the middle to
        /// max.
        /// </summary>
        private decimal valueMinMid;
        private decimal valueMidMax;
        private MBImage thumb;
        /// <summary>
        /// Current thumb bounds. DrawTrack uses them for the filled width and OnPanningBegan uses
        /// them for hit-testing.
        /// </summary>
        private MBRectangleF rectThumb;

        /// <summary>
        /// True from a touch-down inside the thumb's hit area until Up or Cancel. While it is set
        /// in Continuous mode, OnLayout leaves the thumb where the finger put it.
        /// </summary>
        private bool scrubbing;
        /// <summary>
        /// Last finger x, used to move the thumb by the pixel delta of each move event.
        /// </summary>
        private float scrubbingX;
        /// <summary>
        /// Finger x up to which whole interval widths have already been turned into value steps.
        /// The part of a move smaller than one step carries over to the next move.
        /// </summary>
        private float scrubbingIntervalX;

        private MBRectangleF rectTrack;
        /// <summary>
        /// Absolute x of the middle tick, set at a quarter, half or three quarters of the track by
        /// GetMidPoint.
        /// </summary>
        private float midPoint;
        /// <summary>
        /// Width for which rectTrack and midPoint were last computed, so that OnLayout recomputes
        /// them only when the width changes.
        /// </summary>
        private float cachedWidth;
        /// <summary>
        /// True while an AmountChanged callback is posted and not yet run.
        /// </summary>
        private bool amountChangedScheduled;

        public MBBillShardAmountSlider()
        {
            this.InitializeTheme();
        }

        /// <summary>
        /// This handle constructor skips InitializeTheme, so the fields keep their default values.
        /// </summary>
        public MBBillShardAmountSlider(System.IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        /// <summary>
        /// Raised asynchronously through Post, and only for changes made by dragging; setting Value
        /// does not raise it.
        /// </summary>
        public event EventHandler AmountChanged;

        /// <summary>
        /// Raised only when a touch-down lands within the thumb's widened hit area.
        /// </summary>
        public event EventHandler DraggingStarted;

        /// <summary>
        /// Raised on every Up or Cancel, whether or not a drag started.
        /// </summary>
        public event EventHandler DraggingEnded;

        public MBColor LineColor
        {
            get => this.lineColor;
            set
            {
                if (value != this.lineColor)
                {
                    this.lineColor = value;
                    this.SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Used as a composite format string: FormatText puts the formatted MinValue into it, and
        /// DrawMinText skips drawing when the text is null or empty.
        /// </summary>
        public string MinText
        {
            get => this.minText;
            set
            {
                if (value != this.minText)
                {
                    this.minText = value;
                    this.SetNeedsDisplay();
                    this.SetNeedsLayoutOnSuperviews();
                }
            }
        }

        public string MaxText
        {
            get => this.maxText;
            set
            {
                if (value != this.maxText)
                {
                    this.maxText = value;
                    this.SetNeedsDisplay();
                    this.SetNeedsLayoutOnSuperviews();
                }
            }
        }

        public string MidText
        {
            get => this.midText;
            set
            {
                if (value != this.midText)
                {
                    this.midText = value;
                    this.SetNeedsDisplay();
                    this.SetNeedsLayoutOnSuperviews();
                }
            }
        }

        /// <summary>
        /// Recomputes segment spans, intervals and midPoint. The current Value is not clamped to
        /// the new range.
        /// </summary>
        public decimal MinValue
        {
            get => this.minValue;
            set
            {
                if (value != this.minValue)
                {
                    this.minValue = value;

                    this.UpdateSliderConfiguration();

                    this.SetNeedsDisplay();
                    this.SetNeedsLayoutOnSuperviews();
                }
            }
        }

        public decimal MaxValue
        {
            get => this.maxValue;
            set
            {
                if (value != this.maxValue)
                {
                    this.maxValue = value;

                    this.UpdateSliderConfiguration();

                    this.SetNeedsDisplay();
                    this.SetNeedsLayoutOnSuperviews();
                }
            }
        }

        public bool MidEnabled => this.midEnabled;

        /// <summary>
        /// midEnabled is assigned before UpdateSliderConfiguration because that method reads it to
        /// choose between midValue and the halfway amount.
        /// </summary>
        public decimal MidValue
        {
            get => this.midValue;
            set
            {
                if (value != this.midValue)
                {
                    this.midEnabled = value >= 0;
                    this.midValue = value;

                    this.UpdateSliderConfiguration();

                    this.SetNeedsDisplay();
                    this.SetNeedsLayoutOnSuperviews();
                }
            }
        }

        /// <summary>
        /// Only requests a redraw. The thumb moves when UpdateThumbPosition runs from OnLayout or a
        /// touch handler.
        /// </summary>
        public decimal Value
        {
            get => this.value;
            set
            {
                if (value != this.value)
                {
                    this.value = value;

                    this.SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Stores the color without requesting a redraw; the labels use it the next time they are
        /// drawn.
        /// </summary>
        public MBColor TextColor
        {
            get => this.textColor;
            set
            {
                if (value != this.textColor)
                {
                    this.textColor = value;
                }
            }
        }

        /// <summary>
        /// A mode change recomputes the segment configuration but does not reposition the thumb
        /// right away.
        /// </summary>
        public MBBillShardAmountSliderMode Mode
        {
            get => this.mode;
            set
            {
                if (value != this.mode)
                {
                    this.mode = value;
                    this.UpdateSliderConfiguration();
                }
            }
        }

        /// <summary>
        /// Asks the parent not to intercept, so that containers do not take over the drag, and
        /// returns true to keep getting the rest of the gesture. Cancel ends a drag the same way Up
        /// does.
        /// </summary>
        protected override bool OnTouchEvent(MBTouchEvent e)
        {
            this.Parent.RequestDisallowInterceptTouchEvent(true);

            switch (e.Action)
            {
                case MBTouchEventAction.Down:
                    this.OnPanningBegan(e);
                    break;

                case MBTouchEventAction.Move:
                    this.OnPanningChanged(e);
                    break;

                case MBTouchEventAction.Up:
                    this.OnPanningEnded(e);
                    break;

                case MBTouchEventAction.Cancel:
                    this.OnPanningEnded(e);
                    break;
            }
            return true;
        }

        protected override void OnLayout(bool changed)
        {
            var frame = this.GetRelativeFrame();
            // The track and middle point are cached by width. A change to the amounts moves the
            // middle point through UpdateSliderConfiguration.
            if (frame.Width != this.cachedWidth)
            {
                this.rectTrack = this.GetTrackRect(frame);
                this.midPoint = this.GetMidPoint();
                this.cachedWidth = frame.Width;
            }

            // While a Continuous drag is running, OnPanningContinuous places the thumb by pixel
            // movement; otherwise the thumb is placed from Value.
            if (!this.scrubbing || this.mode == MBBillShardAmountSliderMode.Step)
            {
                this.UpdateThumbPosition();
            }
        }

        /// <summary>
        /// Height is the thumb's height plus two lines of the smallest font for the labels below
        /// the track; the width offered is kept.
        /// </summary>
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            var sizeThumb = this.thumb.IntrinsicSize;
            var height = sizeThumb.Height;

            height += Fonts.FontExtraExtraSmall.GetLineHeight() * 2;

            return new MBSizeF(size.Width, height);
        }

        /// <summary>
        /// Drawing order puts the thumb over the track and the tick lines.
        /// </summary>
        protected override void OnDraw(MBCanvas canvas)
        {
            var rect = this.GetRelativeFrame();

            // Track
            this.DrawTrack(rect, canvas);

            // Texts
            this.DrawText(rect, canvas);

            // Thumb
            this.DrawThumb(rect, canvas);

            base.OnDraw(canvas);
        }

        /// <summary>
        /// Releases the thumb image and clears the field so that it is disposed only once.
        /// </summary>
        protected override void OnDisposed()
        {
            if (this.thumb != null)
            {
                this.thumb.Dispose();
                this.thumb = null;
            }

            base.OnDisposed();
        }

        /// <summary>
        /// Fills the whole rounded track, then fills it again from the track start to the thumb's
        /// center. For example, with track X 16, thumb X 100 and thumb width 28, the filled width
        /// is 100 + 14 - 16 = 98. When that width is zero or less, the second fill is skipped.
        /// </summary>
        private void DrawTrack(MBRectangleF rect, MBCanvas canvas)
        {
            var pathTrack = canvas.CreateRoundedPath(this.rectTrack, this.rectTrack.Height / 2, MBCorners.All, true);
            canvas.SaveState();
            canvas.AddPath(pathTrack);
            canvas.SetFillColor(Colors.ShardSliderTrack);
            canvas.FillPath();
            canvas.RestoreState();

            var rectTrackFilled = this.rectTrack;
            rectTrackFilled.Width = (this.rectThumb.X + (this.rectThumb.Width / 2)) - rectTrackFilled.X;

            if (rectTrackFilled.Width > 0)
            {
                // The fill uses the minimum color only while the middle is enabled and the value
                // is below it.
                var color = this.midEnabled && (this.value < this.midValue) ? Colors.ShardSliderTrackFilledMinimum : Colors.ShardSliderTrackFilled;
                var pathTrackFilled = canvas.CreateRoundedPath(rectTrackFilled, rectTrackFilled.Height / 2, MBCorners.All, true);
                canvas.SaveState();
                canvas.AddPath(pathTrackFilled);
                canvas.SetFillColor(color);
                canvas.FillPath();
                canvas.RestoreState();
            }
        }

        private void DrawThumb(MBRectangleF rect, MBCanvas canvas)
        {
            this.thumb.SetBounds(this.rectThumb);
            this.thumb.Draw(canvas);
        }

        private void DrawText(MBRectangleF rect, MBCanvas canvas)
        {
            this.DrawMinText(rect, canvas);
            this.DrawMidText(rect, canvas);
            this.DrawMaxText(rect, canvas);
        }

        /// <summary>
        /// Left-aligns the label at the track start along the bottom edge of the view, and draws a
        /// tick line from below the track down to the label.
        /// </summary>
        private void DrawMinText(MBRectangleF rect, MBCanvas canvas)
        {
            if (!string.IsNullOrEmpty(this.minText))
            {
                var text = this.FormatText(this.minText, this.minValue);
                var size = this.MeasureText(text);
                this.DrawText(canvas, text, Fonts.FontExtraExtraSmall, this.textColor, new MBRectangleF(this.rectTrack.X, rect.Height - size.Height, size.Width, size.Height), MBTextAlignment.Left, MBTextFlow.WordWrap);

                this.DrawLine(rect, canvas, this.rectTrack.X, size.Height);
            }
        }

        /// <summary>
        /// Right-aligns the label so it ends at the track's right edge. The tick is drawn one
        /// scaled pixel left of that edge so that it stays within the track.
        /// </summary>
        private void DrawMaxText(MBRectangleF rect, MBCanvas canvas)
        {
            if (!string.IsNullOrEmpty(this.maxText))
            {
                var text = this.FormatText(this.maxText, this.maxValue);
                var size = this.MeasureText(text);
                this.DrawText(canvas, text, Fonts.FontExtraExtraSmall, this.textColor, new MBRectangleF(this.rectTrack.Right - size.Width, rect.Height - size.Height, size.Width, size.Height), MBTextAlignment.Right, MBTextFlow.WordWrap);

                this.DrawLine(rect, canvas, this.rectTrack.Right - MBMetrics.Scale(1), size.Height);
            }
        }

        /// <summary>
        /// Centers the label and tick on midPoint. They are drawn only when the text is set, the
        /// middle is enabled and non-negative, and the middle differs from MinValue.
        /// </summary>
        private void DrawMidText(MBRectangleF rect, MBCanvas canvas)
        {
            if (!string.IsNullOrEmpty(this.midText) && this.midValue >= 0 && this.midValue != this.MinValue && this.midEnabled)
            {
                var text = this.FormatText(this.midText, this.midValue);
                var size = this.MeasureText(text);
                this.DrawText(canvas, text, Fonts.FontExtraExtraSmall, this.textColor, new MBRectangleF(rect.X + this.midPoint - (int)Math.Round(size.Width / 2), rect.Height - size.Height, size.Width, size.Height), MBTextAlignment.Center, MBTextFlow.WordWrap);

                this.DrawLine(rect, canvas, rect.X + this.midPoint, size.Height);
            }
        }

        /// <summary>
        /// Amounts below 10 use the short currency form and amounts of 10 or more use the truncated
        /// form, and the result fills placeholder {0} of the format.
        /// </summary>
        private string FormatText(string format, decimal value)
        {
            return value < 10 ? string.Format(format, value.ToCurrencyUsdShort()) : string.Format(format, value.ToCurrencyUsdTruncated(false));
        }

        /// <summary>
        /// Measures with a maximum width of Int32.MaxValue in the smallest font, so the size
        /// reflects the text's natural extent.
        /// </summary>
        private MBTextSizeF MeasureText(string text)
        {
            return this.MeasureText(text, Fonts.FontExtraExtraSmall, Int32.MaxValue, MBTextFlow.WordWrap);
        }

        /// <summary>
        /// Draws a vertical tick one scaled pixel wide at x. At scale 1, with TrackHeight 3 and
        /// ThumbCenter.Y 16, the top is 16 + Math.Round(7.5) = 24. The height is the view height
        /// minus 24, the label height and 3, so the tick stops one track height above the label.
        /// </summary>
        private void DrawLine(MBRectangleF rect, MBCanvas canvas, float x, float height)
        {
            rect.X = x;
            rect.Y = ThumbCenter.Y + (int)Math.Round(TrackHeight * 2.5f);
            rect.Height = rect.Height - rect.Y - height - TrackHeight;
            rect.Width = MBMetrics.Scale(1);
            canvas.SaveState();
            canvas.SetFillColor(this.lineColor);
            canvas.FillRect(rect);
            canvas.RestoreState();
        }

        /// <summary>
        /// GetCenterOfThumb gives an offset from the track start, so the left edge is track X plus
        /// that offset minus half the thumb width, rounded. The top is always 0.
        /// </summary>
        private void UpdateThumbPosition()
        {
            var sizeThumb = this.thumb.IntrinsicSize;
            var center = this.GetCenterOfThumb();
            this.rectThumb = new MBRectangleF(this.rectTrack.X + center - (int)Math.Round(sizeThumb.Width / 2), 0, sizeThumb.Width, sizeThumb.Height);
        }

        /// <summary>
        /// For example, with min 0, max 100 and the middle disabled, the middle becomes 50, both
        /// spans are 50 and both intervals are 5. MidPoint lands at half the track because 50 lies
        /// between 37.5 and 62.5. Before the first layout, GetMidPoint works from the initial
        /// rectTrack until OnLayout sets it from the real width.
        /// </summary>
        private void UpdateSliderConfiguration()
        {
            if (this.midEnabled)
            {
                this.midValueOrDefault = this.midValue;
            }
            else
            {
                this.midValueOrDefault = this.minValue + ((this.maxValue - this.minValue) / 2);
            }

            this.valueMinMid = this.midValueOrDefault - this.minValue;
            this.valueMidMax = this.maxValue - this.midValueOrDefault;

            this.intervalMinMid = this.GetContinuousInterval(this.valueMinMid);
            this.intervalMidMax = this.GetContinuousInterval(this.valueMidMax);
            this.midPoint = this.GetMidPoint();
        }

        /// <summary>
        /// Picks a step per segment span. Spans up to 100 use a tenth (80 gives 8), then fixed
        /// steps of 15 up to 250, 25 up to 750 and 50 up to 2500. Larger spans use a tenth again
        /// (5000 gives 500). The floor of 0.01 keeps the step positive even for a zero or negative
        /// span.
        /// </summary>
        private decimal GetContinuousInterval(decimal amount)
        {
            var unrounded = default(decimal);
            if (amount <= 100)
            {
                unrounded = amount / 10;
            }
            else if (amount <= 250)
            {
                unrounded = 15;
            }
            else if (amount <= 750)
            {
                unrounded = 25;
            }
            else if (amount <= 2500)
            {
                unrounded = 50;
            }
            else
            {
                unrounded = amount / 10;
            }

            return Math.Max(0.01M, unrounded);
        }

        /// <summary>
        /// Insets the frame horizontally by the table panel's content padding. It then sets the
        /// track TrackHeight tall, centered on ThumbCenter.Y; at height 3 and center 16, the top is
        /// 16 - floor(1.5) = 15.
        /// </summary>
        private MBRectangleF GetTrackRect(MBRectangleF rect)
        {
            rect.X += MBDynamicTableViewPanel.ContentPaddingLeft;
            rect.Y = ThumbCenter.Y - (int)Math.Floor(TrackHeight / 2);
            rect.Height = TrackHeight;
            rect.Width -= MBDynamicTableViewPanel.ContentPaddingWidth;
            return rect;
        }

        /// <summary>
        /// Compares the middle amount against 3/8 and 5/8 of the span (max minus min), and places
        /// midPoint at 25%, 75% or 50% of the track. For example, with min 0, max 100 and middle
        /// 30, 30 ≤ 37.5 gives 25%. With max 200 and middle 150, 150 ≥ 125 gives 75%.
        /// </summary>
        private float GetMidPoint()
        {
            var rect = this.rectTrack;

            var onePerEight = (this.maxValue - this.minValue) / 8;

            if (this.midValueOrDefault <= onePerEight * 3)
            {
                return rect.X + (float)Math.Round(rect.Width * 0.25f);
            }
            else if (this.midValueOrDefault >= onePerEight * 5)
            {
                return rect.X + (float)Math.Round(rect.Width * 0.75f);
            }
            else
            {
                return rect.X + (float)Math.Round(rect.Width * 0.5f);
            }
        }

        /// <summary>
        /// Returns an offset from the track start. In Continuous mode it counts how many segment
        /// intervals the value lies into its segment and multiplies by the pixel width of one
        /// interval. For example, with min 0, mid 50, max 100, track width 200, midPoint at 100 and
        /// value 75: the right segment has interval width 100/(50/5) = 10, which gives 100 + 5 × 10
        /// = 150.
        /// </summary>
        private float GetCenterOfThumb()
        {
            var rect = this.rectTrack;

            if (this.mode == MBBillShardAmountSliderMode.Continuous)
            {
                float value = (float)this.value;
                float itemValue = 0f;
                float itemInterval = 0f;
                float itemWidth = 0f;
                float trackStart = 0;

                // A value equal to the middle is measured from the middle, so it maps to the
                // midPoint offset.
                if (this.value >= this.midValueOrDefault)
                {
                    value -= (float)this.midValueOrDefault;
                    itemValue = (float)this.valueMidMax;
                    itemInterval = (float)this.intervalMidMax;
                    trackStart = this.midPoint - rect.X;
                    itemWidth = rect.Width - trackStart;
                }
                else
                {
                    value -= (float)this.minValue;
                    itemValue = (float)this.valueMinMid;
                    itemInterval = (float)this.intervalMinMid;
                    itemWidth = this.midPoint - rect.X;
                }

                float intervalWidth = itemWidth / (itemValue / itemInterval);
                float items = value / itemInterval;

                return (int)(trackStart + (items * intervalWidth));
            }
            else if (this.mode == MBBillShardAmountSliderMode.Step)
            {
                if (this.value == this.minValue)
                {
                    return 0;
                }
                else if (this.value == this.midValueOrDefault)
                {
                    return (int)Math.Round(rect.Width / 2);
                }
            }

            return rect.Width;
        }

        /// <summary>
        /// Unlike the Value setter, this raises AmountChanged. It does not redraw; its callers
        /// request that.
        /// </summary>
        private void SetValue(decimal value)
        {
            this.value = value;
            this.OnAmountChanged();
        }

        /// <summary>
        /// Widens the thumb's horizontal extent by 10 scaled pixels on each side and ignores the
        /// vertical position. A touch-down outside leaves scrubbing false, so moves are ignored
        /// until the next touch-down.
        /// </summary>
        private void OnPanningBegan(MBTouchEvent e)
        {
            var inset = MBMetrics.Scale(10);
            var hitAreaX = this.rectThumb.X - inset;
            var hitAreaRight = this.rectThumb.Right + inset;
            var eventX = (float)e.GetX();

            if (eventX >= hitAreaX && eventX <= hitAreaRight)
            {
                this.scrubbing = true;
                this.scrubbingX = eventX;
                this.scrubbingIntervalX = eventX;
                this.OnDraggingStarted();
            }
        }

        private void OnPanningChanged(MBTouchEvent e)
        {
            if (this.scrubbing)
            {
                if (this.mode == MBBillShardAmountSliderMode.Continuous)
                {
                    this.OnPanningContinuous(e.GetX());
                }
                else if (this.mode == MBBillShardAmountSliderMode.Step)
                {
                    this.OnPanningStep(e.GetX());
                }
            }
        }

        /// <summary>
        /// Turns the finger travel since scrubbingIntervalX into whole steps. Each interval width
        /// passed adds or removes one interval, clamped to min and max. For example, with steps 10
        /// pixels wide and a 25-pixel move to the right, the value rises by two intervals and
        /// scrubbingIntervalX advances 20, carrying 5 pixels over.
        /// </summary>
        private void OnPanningContinuous(float x)
        {
            var rect = this.rectTrack;
            var delta = x - this.scrubbingIntervalX;

            var deltaAbs = Math.Abs(delta);
            var deltaSign = Math.Sign(delta);

            var newValue = this.value;
            while (deltaAbs > 0)
            {
                var interval = this.intervalMinMid;
                var itemValue = this.valueMinMid;
                float itemWidth = this.midPoint - rect.X;

                // Each step picks its segment from the value so far. At exactly the middle, a
                // rightward move uses the upper segment and a leftward move uses the lower one.
                if (newValue > this.midValueOrDefault ||
                    (newValue == this.midValueOrDefault && deltaSign == 1))
                {
                    interval = this.intervalMidMax;
                    itemValue = this.valueMidMax;
                    itemWidth = rect.Width - (this.midPoint - rect.X);
                }

                float intervalWidth = itemWidth / (float)(itemValue / interval);

                // Remaining travel no greater than one interval width produces no step, so a
                // travel of exactly one width does not step yet.
                if (intervalWidth >= deltaAbs)
                {
                    break;
                }

                newValue = Math.Min(this.maxValue, Math.Max(this.minValue, newValue + (deltaSign * interval)));
                deltaAbs -= intervalWidth;
                this.scrubbingIntervalX += (intervalWidth * deltaSign);
            }

            if (newValue != this.value)
            {
                this.SetValue(newValue);
            }

            // The thumb follows the finger pixel for pixel, independent of the stepped value, but
            // its center stays within the track. OnPanningEnded later snaps it to the value.
            var rectThumb = this.rectThumb;
            rectThumb.X = Math.Min(rect.Right - (rectThumb.Width / 2), Math.Max((rect.X - (rectThumb.Width / 2)), rectThumb.X + (int)(x - this.scrubbingX)));
            this.rectThumb = rectThumb;
            this.scrubbingX = x;

            this.SetNeedsDisplay();
        }

        /// <summary>
        /// Works with x relative to the track and splits the track into eighths. With the middle
        /// enabled, x ≤ 1/8 gives min, x ≥ 5/8 gives max and anything between gives mid. Without
        /// the middle, both thresholds are 3/8, so x ≤ 3/8 gives min and anything further gives
        /// max. On a track 240 wide with the middle enabled, the cut-offs are 30 and 150.
        /// </summary>
        private void OnPanningStep(float x)
        {
            var rect = this.rectTrack;
            x -= rect.X;

            var interval = rect.Width / 8;

            var x1 = this.midEnabled ? interval : interval * 3;
            var x3 = this.midEnabled ? interval * 5 : interval * 3;

            if (x <= x1)
            {
                // SetValue runs on every move even when the value is unchanged; OnAmountChanged
                // merges these into one pending event.
                this.SetValue(this.minValue);
            }
            else if (x >= x3)
            {
                this.SetValue(this.maxValue);
            }
            else if (this.midEnabled)
            {
                this.SetValue(this.midValue);
            }

            this.UpdateThumbPosition();
            this.SetNeedsDisplay();
        }

        /// <summary>
        /// Snaps the thumb to the position of the final value, then requests display and layout.
        /// DraggingEnded is raised last, after the view's state is settled.
        /// </summary>
        private void OnPanningEnded(MBTouchEvent e)
        {
            this.scrubbing = false;
            this.UpdateThumbPosition();
            this.SetNeedsDisplay();
            this.SetNeedsLayout();

            this.OnDraggingEnded();
        }

        /// <summary>
        /// Keeps at most one callback posted, so a burst of changes produces one AmountChanged. The
        /// callback checks the flag and disposal again before raising the event, because the view
        /// can be disposed before the posted callback runs.
        /// </summary>
        private void OnAmountChanged()
        {
            if (this.amountChangedScheduled)
            {
                return;
            }

            this.amountChangedScheduled = true;

            this.Post(() =>
            {
                if (!this.IsDisposed && this.amountChangedScheduled)
                {
                    this.amountChangedScheduled = false;

                    this.AmountChanged?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        private void OnDraggingStarted()
        {
            this.DraggingStarted?.Invoke(this, EventArgs.Empty);
        }

        private void OnDraggingEnded()
        {
            this.DraggingEnded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Assigns fields directly, skipping the setters, so that UpdateSliderConfiguration runs
        /// once at the end with all values in place. The defaults are Continuous mode, min 0,
        /// middle 50 and max 100, with the value at max.
        /// </summary>
        private void InitializeTheme()
        {
            this.SetBackground(Colors.Transparent);
            this.SetDrawingEnabled(true);

            this.mode = MBBillShardAmountSliderMode.Continuous;
            this.lineColor = Colors.ShardSliderLine;
            this.textColor = Colors.ShardSliderText;
            this.thumb = new MBImage("Images/slider_thumb");

            this.minValue = 0m;
            this.midEnabled = true;
            this.midValue = 50m;
            this.maxValue = 100m;
            this.value = 100m;
            this.UpdateSliderConfiguration();
        }
    }

    /// <summary>
    /// Stacks a label above a text button, with a 5-scaled-pixel gap between them. The button
    /// counts toward layout and height only while ButtonText is non-empty.
    /// </summary>
    internal class MBBillShardAmountSliderNotice : MBView
    {
        private MBLabel label;
        private MBTextButton button;

        public MBBillShardAmountSliderNotice()
        {
            this.InitializeTheme();
        }

        public MBBillShardAmountSliderNotice(System.IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        /// <summary>
        /// Forwards subscriptions to the button's Clicked event, so it needs the button created by
        /// InitializeTheme.
        /// </summary>
        public event EventHandler ButtonTapped
        {
            add { this.button.Clicked += value; }
            remove { this.button.Clicked -= value; }
        }

        public string Text
        {
            get { return this.label.Text; }
            set
            {
                if (this.label.Text != value)
                {
                    this.label.Text = value;
                    this.SetNeedsLayout();
                }
            }
        }

        /// <summary>
        /// Visibility follows the text, so an empty or null text hides the button. OnLayout and
        /// OnMeasure then leave it out.
        /// </summary>
        public string ButtonText
        {
            get { return this.button.Text; }
            set
            {
                if (this.button.Text != value)
                {
                    this.button.Text = value;
                    this.button.SetVisibility(!string.IsNullOrEmpty(value));
                    this.SetNeedsLayout();
                }
            }
        }

        public MBColor ButtonTextColor
        {
            get { return this.button.TextColor; }
            set { this.button.TextColor = value; }
        }

        public MBColor ButtonTextPressColor
        {
            get { return this.button.TextPressColor; }
            set { this.button.TextPressColor = value; }
        }

        /// <summary>
        /// Both children sit at x 0 and are measured against the full frame size. The button is
        /// placed below the label's measured height.
        /// </summary>
        protected override void OnLayout(bool changed)
        {
            var rect = this.GetRelativeFrame();

            var sizeLabel = this.label.Measure(rect.Size);
            this.label.SetFrame(new MBRectangleF(0, 0, sizeLabel.Width, sizeLabel.Height), false);

            if (this.button.GetVisibility())
            {
                var sizeButton = this.button.Measure(rect.Size);
                this.button.SetFrame(new MBRectangleF(0, sizeLabel.Height + MBMetrics.Scale(5), sizeButton.Width, sizeButton.Height), false);
            }
        }

        /// <summary>
        /// Computes the same vertical stack as OnLayout so that the reported height matches the
        /// laid-out children.
        /// </summary>
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            var sizeLabel = this.label.Measure(size);
            var height = sizeLabel.Height;

            if (this.button.GetVisibility())
            {
                var sizeButton = this.button.Measure(size);
                height += MBMetrics.Scale(5);
                height += sizeButton.Height;
            }

            return new MBSizeF(size.Width, height);
        }

        private void InitializeTheme()
        {
            this.label = new MBLabel()
            {
                Font = Fonts.FontSmall,
                TextColor = Colors.TableViewPanelText,
            };
            this.AddSubview(this.label);

            this.button = new MBTextButton()
            {
                Font = Fonts.FontSmallBold,
            };
            this.AddSubview(this.button);
        }
    }

    /// <summary>
    /// Draws an endless row of day cells, each DayWidth wide, scrolled by panningX pixels away from
    /// the anchor date held in initial. A tap selects a day, and tapping the selected day clears
    /// the selection to DateTime.MinValue.
    /// </summary>
    internal class MBBillShardDatePicker : MBView, IMBGestureDetectorListener
    {
        private static readonly float DayDiameter = MBMetrics.Scale(30);
        private static readonly float DaySpacing = MBMetrics.Scale(5);
        /// <summary>
        /// The cell height is two circle diameters: the day-of-week text sits at the top, the
        /// circle sits in the middle and the name label sits at the bottom.
        /// </summary>
        private static readonly float DayHeight = DayDiameter * 2;
        private static readonly float DayWidth = DayDiameter + DaySpacing;

        private DateTime value;
        private DateTime minValue;
        private DateTime maxValue;
        private DateTime dueValue;
        /// <summary>
        /// Days whose exact DateTime equals an entry in this set get the payday label.
        /// </summary>
        private IEnumerable<DateTime> payValues;
        private MBColor pressColor;

        private bool initialized;
        /// <summary>
        /// Anchor day drawn when panningX is 0, computed by the static GetInitialDate whenever a
        /// setter calls Initialize.
        /// </summary>
        private DateTime initial;
        /// <summary>
        /// Scroll offset in pixels. Scroll and fling change it, and it is never reset, so the strip
        /// keeps its offset when the anchor is recomputed.
        /// </summary>
        private float panningX;
        private bool pressed;
        /// <summary>
        /// X of the touch-down; the cell containing it is drawn pressed until a scroll, an Up or a
        /// tap clears pressed.
        /// </summary>
        private float pressedX;
        private MBGestureDetector detector;
        private MBSound sound;

        public MBBillShardDatePicker()
        {
            this.InitializeTheme();
        }

        public MBBillShardDatePicker(System.IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        public event EventHandler DateChanged;

        public MBColor PressColor
        {
            get => this.pressColor;
            set
            {
                if (value != this.pressColor)
                {
                    this.pressColor = value;
                    this.SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Like the other date setters, this one clears initialized so that Initialize recomputes
        /// the anchor from the new due, min and selected dates.
        /// </summary>
        public DateTime DueValue
        {
            get => this.dueValue;
            set
            {
                if (value != this.dueValue)
                {
                    this.dueValue = value;
                    this.initialized = false;
                    this.Initialize();
                    this.SetNeedsDisplay();
                }
            }
        }

        public IEnumerable<DateTime> PayValues
        {
            get => this.payValues;
            set
            {
                if (value != this.payValues)
                {
                    this.payValues = value;
                    this.initialized = false;
                    this.Initialize();
                    this.SetNeedsDisplay();
                }
            }
        }

        public DateTime MinValue
        {
            get => this.minValue;
            set
            {
                if (value != this.minValue)
                {
                    this.minValue = value;
                    this.initialized = false;
                    this.Initialize();
                    this.SetNeedsDisplay();
                }
            }
        }

        public DateTime MaxValue
        {
            get => this.maxValue;
            set
            {
                if (value != this.maxValue)
                {
                    this.maxValue = value;
                    this.initialized = false;
                    this.Initialize();
                    this.SetNeedsDisplay();
                }
            }
        }

        public DateTime Value
        {
            get => this.value;
            set
            {
                if (value != this.value)
                {
                    this.value = value;
                    this.initialized = false;
                    this.Initialize();
                    this.SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// A non-empty selection wins. Otherwise the due date is used, replaced by min when
        /// due.IsNowOrSoon() is true. A result before today becomes today.
        /// </summary>
        public static DateTime GetInitialDate(DateTime due, DateTime min, DateTime sel)
        {
            if (!sel.IsEmpty())
            {
                return sel;
            }

            if (due.IsNowOrSoon())
            {
                due = min;
            }

            if (due < DateTime.Today)
            {
                return DateTime.Today;
            }

            return due;
        }

        bool IMBGestureDetectorListener.OnTouchCancel(float x, float y)
        {
            return false;
        }

        /// <summary>
        /// Presses only days within min and max, inclusive. It returns false.
        /// </summary>
        bool IMBGestureDetectorListener.OnTouchDown(float x, float y)
        {
            var date = this.GetDateFromPoint(x);

            if (date >= this.minValue && date <= this.maxValue)
            {
                this.pressed = true;
                this.pressedX = x;
                this.SetNeedsDisplay();
            }

            return false;
        }

        bool IMBGestureDetectorListener.OnTouchUp(float x, float y)
        {
            if (this.pressed)
            {
                this.pressed = false;
                this.SetNeedsDisplay();
            }

            return true;
        }

        /// <summary>
        /// Acts only if a press is still active, which a scroll cancels, so drags never select. The
        /// day is worked out again from the tap's x. Tapping the selected day clears the selection
        /// to DateTime.MinValue, and any other day becomes the selection.
        /// </summary>
        bool IMBGestureDetectorListener.OnTouchTap(float x, float y)
        {
            if (this.pressed)
            {
                this.pressed = false;

                var date = this.GetDateFromPoint(x);

                if (date == this.value)
                {
                    this.SetSelectedDate(DateTime.MinValue);
                }
                else
                {
                    this.SetSelectedDate(date);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Animates panningX from its current value with the negated horizontal velocity. It is
        /// bounded to one view width before and two view widths after the current offset, and each
        /// animated offset triggers a redraw.
        /// </summary>
        bool IMBGestureDetectorListener.OnTouchFling(float velocityX, float velocityY)
        {
            var rect = this.GetRelativeFrame();
            MBAnimation.Fling(this, (int)this.panningX, -(int)velocityX, (int)this.panningX - rect.Width, (int)this.panningX + (rect.Width * 2), (int offset) =>
            {
                this.panningX = offset;
                this.SetNeedsDisplay();
            }).Execute();

            return true;
        }

        /// <summary>
        /// Adds the detector's horizontal distance to the offset and cancels any press, so the next
        /// tap callback does nothing.
        /// </summary>
        bool IMBGestureDetectorListener.OnTouchScroll(float x, float y, float distanceX, float distanceY)
        {
            this.pressed = false;
            this.panningX += distanceX;
            this.SetNeedsDisplay();

            return true;
        }

        protected override void OnDisposed()
        {
            if (this.detector != null)
            {
                this.detector.Dispose();
                this.detector = null;
            }

            base.OnDisposed();
        }

        /// <summary>
        /// Events reach the gesture detector only while it exists, so after disposal touches are
        /// swallowed without effect.
        /// </summary>
        protected override bool OnTouchEvent(MBTouchEvent e)
        {
            if (this.detector != null)
            {
                this.Parent.RequestDisallowInterceptTouchEvent(true);
                this.detector.OnTouchEvent(e);
            }

            return true;
        }

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            return new MBSizeF(size.Width, DayHeight);
        }

        /// <summary>
        /// Draws from the anchor offset to the right until past the right edge, then from one cell
        /// before the offset to the left until a cell ends at or before 0. Cells are clipped to the
        /// padded content area, so partly visible cells at both edges are cut.
        /// </summary>
        protected override void OnDraw(MBCanvas canvas)
        {
            var rect = this.GetRelativeFrame();

            var width = rect.Width;
            var itemWidth = DayWidth;
            var initialDate = this.GetInitialDate();
            var initialOffset = this.GetInitialDateOffset();

            canvas.SaveState();
            canvas.ClipToRect(new MBRectangleF(MBDynamicTableViewPanel.ContentPaddingLeft, 0, rect.Width - MBDynamicTableViewPanel.ContentPaddingWidth, rect.Height));

            var x1 = initialOffset;
            var index1 = 0;
            while (x1 < width)
            {
                this.DrawDate(canvas, x1, initialDate.AddDays(index1));
                index1++;
                x1 += itemWidth;
            }

            var x2 = initialOffset - itemWidth;
            var index2 = -1;
            while (x2 + itemWidth > 0)
            {
                this.DrawDate(canvas, x2, initialDate.AddDays(index2));
                index2--;
                x2 -= itemWidth;
            }

            canvas.RestoreState();

            base.OnDraw(canvas);
        }

        private void DrawDate(MBCanvas canvas, float x, DateTime date)
        {
            var isSelected = date == this.value;
            // Days outside min and max are disabled, except the selected day and today, which
            // always look enabled.
            var isDisabled = !isSelected && date != DateTime.Today && (date < this.minValue || date > this.maxValue);
            // The pressed cell is the one whose horizontal span strictly contains pressedX.
            var isPressed = this.pressed && this.pressedX > x && this.pressedX < x + DayWidth;

            // Only one name label is shown per day, in this priority: due, today, payday, then the
            // month name on the first of a month.
            if (date == this.dueValue)
            {
                this.DrawDateName(canvas, x, Strings.ShardDatePickerDue, isDisabled);
            }
            else if (date.IsToday())
            {
                this.DrawDateName(canvas, x, Strings.ShardDatePickerToday, isDisabled);
            }
            else if (this.payValues != null && this.payValues.Contains(date))
            {
                this.DrawDateName(canvas, x, Strings.ShardDatePickerPayday, isDisabled);
            }
            else if (date.Day == 1)
            {
                this.DrawDateName(canvas, x, date.ToShortMonthString(), isDisabled);
            }

            this.DrawDateDayOfWeek(canvas, x, date, isDisabled);

            this.DrawDateDay(canvas, x, date, isSelected, isPressed, isDisabled);
        }

        private void DrawDateName(MBCanvas canvas, float x, string name, bool disabled)
        {
            var textColor = Colors.ShardDatePickerText;

            if (disabled)
            {
                textColor = textColor.Transparent(0.5f);
            }

            var font = Fonts.FontExtraExtraSmall;
            var text = name;
            var textHeight = font.GetLineHeight();
            var textRect = new MBRectangleF(x, DayHeight - textHeight, DayWidth, textHeight);
            this.DrawText(canvas, text, font, textColor, textRect, MBTextAlignment.Center, MBTextFlow.None);
        }

        /// <summary>
        /// A circle is drawn only for the selected day, or for a pressed day that is not disabled.
        /// For all other days the circle color stays transparent, and the alpha check skips filling
        /// it.
        /// </summary>
        private void DrawDateDay(MBCanvas canvas, float x, DateTime date, bool selected, bool pressed, bool disabled)
        {
            var circleColor = Colors.Transparent;
            var textColor = Colors.ShardDatePickerText;

            if (selected)
            {
                circleColor = Colors.ShardDatePickerSelectedDate;
                textColor = Colors.ShardDatePickerSelectedText;
            }
            else if (pressed && !disabled)
            {
                circleColor = this.pressColor.Transparent(0.1f);
                textColor = this.pressColor;
            }

            if (circleColor.A != 0)
            {
                if (disabled)
                {
                    circleColor = circleColor.TransparentMultiply(0.5f);
                }

                var circleRect = new MBRectangleF(x + (DaySpacing / 2f), DayDiameter / 2, DayDiameter, DayDiameter);
                canvas.SaveState();
                canvas.SetFillColor(circleColor);
                canvas.FillEllipseInRect(circleRect);
                canvas.RestoreState();
            }

            var font = selected ? Fonts.FontNormalBold : Fonts.FontNormal;
            var text = date.Day.ToString();
            var textHeight = font.GetLineHeight();

            if (disabled)
            {
                textColor = textColor.Transparent(0.5f);
            }

            // Places the text inside the circle's band, which starts at DayDiameter / 2. The extra
            // pixel moves the text down slightly.
            var textRect = new MBRectangleF(x, (DayDiameter / 2) + IntExtensions.Center(DayDiameter, textHeight) + 1, DayWidth, textHeight);
            this.DrawText(canvas, text, font, textColor, textRect, MBTextAlignment.Center, MBTextFlow.None);
        }

        private void DrawDateDayOfWeek(MBCanvas canvas, float x, DateTime date, bool disabled)
        {
            var textColor = Colors.ShardDatePickerText;

            if (disabled)
            {
                textColor = textColor.Transparent(0.5f);
            }

            var text = date.ToShortDayString();
            var textRect = new MBRectangleF(x, 0, DayWidth, DayHeight);
            this.DrawText(canvas, text, Fonts.FontExtraExtraSmall, textColor, textRect, MBTextAlignment.Center, MBTextFlow.None);
        }

        /// <summary>
        /// Moves the anchor by the number of whole cells scrolled, truncating toward zero. For
        /// example, a panningX of 80 with cells 35 wide gives 2 days.
        /// </summary>
        private DateTime GetInitialDate()
        {
            return this.initial.AddDays((int)(this.panningX / DayWidth));
        }

        private float GetInitialDateOffset()
        {
            // Subtracts the part of panningX that is less than one cell (80 % 35 gives 10) from
            // the centered position, so the cells slide smoothly between whole-day changes.
            return this.GetRelativeFrame().Width.Center(DayWidth) - (int)(this.panningX % DayWidth);
        }

        /// <summary>
        /// Reverses the drawing layout. Flooring makes points left of the offset give negative
        /// indexes. For example, with offset 160, cell width 35 and x 120, floor(-40/35) = -2,
        /// which is two days before the drawn anchor.
        /// </summary>
        private DateTime GetDateFromPoint(float x)
        {
            var offset = this.GetInitialDateOffset();
            var index = (int)Math.Floor((x - offset) / DayWidth);
            var date = this.GetInitialDate();
            date = date.AddDays(index);
            return date;
        }

        private void SetSelectedDate(DateTime date)
        {
            // Writes the field directly instead of going through Value, so the anchor is not
            // recomputed and the strip does not jump.
            this.value = date;
            this.PlaySound();
            this.DateChanged?.Invoke(this, EventArgs.Empty);
            this.SetNeedsDisplay();
        }

        private void PlaySound()
        {
            this.sound.Play();
        }

        /// <summary>
        /// The initialized flag lets the date setters call this unconditionally; it recomputes only
        /// after a setter has cleared the flag.
        /// </summary>
        private void Initialize()
        {
            if (!this.initialized)
            {
                this.initialized = true;
                this.initial = GetInitialDate(this.dueValue, this.minValue, this.value);
            }
        }

        /// <summary>
        /// Sets the defaults: min is today, max is DateTime.MaxValue and due is tomorrow.
        /// Initialize is not called here, so the anchor is first computed when a date setter runs.
        /// </summary>
        private void InitializeTheme()
        {
            this.SetBackground(Colors.Transparent);
            this.SetDrawingEnabled(true);

            this.sound = Sounds.Button;
            this.minValue = DateTime.Today;
            this.maxValue = DateTime.MaxValue;
            this.dueValue = this.minValue.AddDays(1);
            this.detector = new MBGestureDetector(this);
        }
    }
}
