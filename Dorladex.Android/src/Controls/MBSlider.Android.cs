/*
 * Renders an integer slider: a rounded track between minimum and maximum labels, a circular or
 * image scrubber, an optional filled part of the track, and an optional value label above the
 * scrubber. OnLayout turns Value into the scrubber's position along the track. A drag moves the
 * scrubber freely by pixels, steps Value by one each time the finger passes one interval width,
 * and raises ValueChanged. Releasing the finger triggers a layout that moves the scrubber back to
 * the spot for the current value. The Slider control mirrors each view property with change
 * notification and a Data.Binding slot aimed at it, and reports the view's ValueChanged as a
 * "Value" property change.
 */
using System;
using Android.Graphics;

namespace Dorladex.Controls
{
	internal class MBSliderView : MBView
	{
		// Constants
		private static readonly float ScrubberSize		= MBMetrics.Scale(20);
		private static readonly float TrackHeight		= MBMetrics.Scale(4);
		/// <summary>
		/// Inset of the track from each side of the view; the minimum and maximum labels are drawn
		/// in this space.
		/// </summary>
		private static readonly float TrackSpacing		= MBMetrics.Scale(35);
        /// <summary>
        /// Added to the image height only when centring an image scrubber vertically.
        /// </summary>
        private static readonly float ScrubberImageOffset = MBMetrics.Scale(2);

		// Events
		public event EventHandler ValueChanged;

		// Fields
		private int maximum;
		private int minimum;
		private MBColor scrubberColor;
		private MBColor trackColor;
        private bool scrubberValueVisible;

		/// <summary>
		/// True only while a drag that began inside the scrubber's hit area is in progress.
		/// </summary>
		private bool scrubbing;		
		private bool fillTrack;

		/// <summary>
		/// Last touch x, used to move the scrubber by raw pixel deltas while dragging.
		/// </summary>
		private float scrubbingX;
		/// <summary>
		/// Anchor that moves forward by whole interval widths as Value steps, so distance smaller
		/// than one interval carries over to the next move event.
		/// </summary>
		private float scrubbingIntervalX;

		/// <summary>
		/// Setting Value through the property only redraws and relays out; ValueChanged is raised
		/// only when a drag changes the value.
		/// </summary>
		private int value;
		
		private MBRectangleF rectScrubber;
		private MBRectangleF rectTrack;
		/// <summary>
		/// Owned by this view: replacing it disposes the old image.
		/// </summary>
		private MBImage scrubberImage;

		// Constructors
		public MBSliderView()
		{
			this.InitializeTheme();
		}

		public MBSliderView(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		// Properties
		public int Maximum
		{
			get { return this.maximum; }
			set
			{
				if (this.maximum != value)
				{
					this.maximum = value;
					this.SetNeedsDisplay();
					this.SetNeedsLayout();
				}
			}
		}

		public int Minimum
		{
			get { return this.minimum; }
			set
			{
				if (this.minimum != value)
				{
					this.minimum = value;
					this.SetNeedsDisplay();
					this.SetNeedsLayout();
				}
			}
		}

		public MBColor ScrubberColor
		{
			get { return this.scrubberColor; }
			set
			{
				if (!MBColor.Equals(this.scrubberColor, value))
				{
					this.scrubberColor = value;
					this.SetNeedsDisplay();
				}
			}
		}

		public MBColor TrackColor
		{
			get { return this.trackColor; }
			set
			{
				if (!MBColor.Equals(this.trackColor, value))
				{
					this.trackColor = value;
					this.SetNeedsDisplay();
				}
			}
		}

		public int Value
		{
			get { return this.value; }
			set
			{
				if (this.value != value)
				{
					this.value = value;
					this.SetNeedsDisplay();
					this.SetNeedsLayout();					
				}
			}
		}

        public bool ScrubberValueVisible
        {
            get { return this.scrubberValueVisible; }
            set
            {
                if (this.scrubberValueVisible != value)
                {
                    this.scrubberValueVisible = value;
                    this.SetNeedsDisplay();
                }
            }
        }
		
		public bool FillTrack
		{
			get { return this.fillTrack; }
			set
			{
				if (this.fillTrack != value)
				{
					this.fillTrack = value;
					this.SetNeedsDisplay();
				}
			}
		}

        public MBImage ScrubberImage
        {
            get { return scrubberImage; }
            set
            {
                if (!MBImage.Equals(this.scrubberImage, value))
                {
                    // The previous image is disposed here, and the new one is changed in place by
                    // the theme-colour mask.
                    if (this.scrubberImage != null)
                    {
                        this.scrubberImage.Dispose();
                    }
                    this.scrubberImage = value;
                    if (this.scrubberImage != null)
                    {
                        this.scrubberImage.AddMask(Colors.Theme);
                    }
                    this.SetNeedsDisplay();
                }
            }
        }

		// Overrides
		protected override void OnDraw(MBCanvas canvas)
		{			
			var rect = this.GetRelativeFrame();
			this.DrawTrack(canvas, rect);
			this.DrawSlider(canvas, rect);
			base.OnDraw (canvas);
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			return new MBSizeF(size.Width, MBMetrics.Scale(50));
		}

		protected override void OnLayout(bool changed)
		{
			// When Maximum equals Minimum the float division is by zero, so xPercent is not a
			// finite number rather than an exception being thrown.
			var length = this.maximum - this.minimum;
			var xPercent = ((float)this.value - (float)this.minimum) / length;

			var rectTrack = this.GetRelativeFrame();
			rectTrack.X += TrackSpacing;
			// Worked example with scaled constants taken at face value: Minimum 0, Maximum 10,
			// Value 3 gives xPercent 0.3; a 300-wide frame gives a track at x 35, 230 wide, so the
			// scrubber centre sits at 35 + 69 = 104 and a 20-wide scrubber starts at 94.
			rectTrack.Width -= TrackSpacing * 2;

            if (this.scrubberImage != null)
            {
                var size = this.scrubberImage.IntrinsicSize;
                this.rectScrubber = new MBRectangleF(rectTrack.X + (rectTrack.Width * xPercent) - (size.Width / 2.0f), rectTrack.Height.Center(size.Height + ScrubberImageOffset), size.Width, size.Height);
            }
            else
            {
                this.rectScrubber = new MBRectangleF(rectTrack.X + (rectTrack.Width * xPercent) - (ScrubberSize / 2.0f), rectTrack.Height.Center(ScrubberSize), ScrubberSize, ScrubberSize);
            }

			// The track is a thin bar centred vertically, using the horizontal extent computed
			// above.
			this.rectTrack = new MBRectangleF(rectTrack.X, rectTrack.Height.Center(TrackHeight), rectTrack.Width, TrackHeight);
		}

		protected override bool OnTouchEvent(MBTouchEvent e)
		{			
			// Down, Move and Up/Cancel drive the drag. Every event is reported as handled,
			// including ones that start outside the scrubber.
			switch (e.Action)
			{
				case MBTouchEventAction.Down:
					this.OnPanningBegan(e);
					break;
				case MBTouchEventAction.Move:
					this.OnPanningChanged(e);
					break;
				case MBTouchEventAction.Up:
				case MBTouchEventAction.Cancel:
					this.OnPanningEnded(e);
					break;
			}
			return true;
		}

		// Private
		private void DrawTrack(MBCanvas canvas, MBRectangleF rect)			
		{
			var sizeMin = this.MeasureText (this.minimum.ToString (), Fonts.FontSmall);
			var sizeMax = this.MeasureText (this.maximum.ToString (), Fonts.FontSmall);

			var leftInScrubberX	= TrackSpacing - (ScrubberSize / 2.0f);
			this.DrawText (canvas, this.minimum.ToString (), Fonts.FontSmall, this.trackColor, new MBRectangleF (leftInScrubberX.Center (sizeMin.Width), rect.Height.Center (sizeMin.Height), sizeMin.Width, sizeMin.Height));
			// The maximum label is aligned to the view's right edge; the minimum label is placed
			// against the left side of the scrubber's travel.
			this.DrawText (canvas, this.maximum.ToString (), Fonts.FontSmall, this.trackColor, new MBRectangleF (rect.Width - sizeMax.Width, rect.Height.Center (sizeMax.Height), sizeMax.Width, sizeMax.Height));
			
			var pathTrack = canvas.CreateRoundedPath (this.rectTrack, this.rectTrack.Height / 2, MBCorners.All);
			// The full track is painted at half the alpha of the track colour, and the filled part
			// is painted over it in the scrubber colour.
			canvas.SetFillColor (this.trackColor.Transparent (0.5f));
			canvas.AddPath (pathTrack);
			canvas.FillPath ();

			if (this.fillTrack)
			{
				// The fill runs from the track start to the scrubber centre, using ScrubberSize
				// even when an image is shown. At the minimum, X is the track start minus 10, so
				// the width is 0 and nothing is filled.
				var width = this.rectScrubber.X - this.rectTrack.X + (ScrubberSize / 2);
				if (width > 0)
				{
					var rectFilled = new MBRectangleF (this.rectTrack.X, this.rectTrack.Y, width, this.rectTrack.Height);
					var pathFilled = canvas.CreateRoundedPath (rectFilled, rectFilled.Height / 2, MBCorners.All);
					canvas.SetFillColor (this.scrubberColor);
					canvas.AddPath (pathFilled);
					canvas.FillPath ();
				}
			}
		}
		
		private void DrawSlider(MBCanvas canvas, MBRectangleF rect)
		{            
            if (this.scrubberImage != null)
            {
                this.scrubberImage.SetBounds(this.rectScrubber);
                this.scrubberImage.Draw(canvas);
            }
            else
            {
                canvas.SetFillColor(this.scrubberColor);
                canvas.FillEllipseInRect(this.rectScrubber);
            }
            
			// The value label is centred above the scrubber with a one-unit scaled gap and drawn
			// in the track colour.
			if (this.scrubberValueVisible)
			{
				var text = this.value.ToString();
				var size = this.MeasureText(text, Fonts.FontExtraExtraSmall);
				this.DrawText(canvas, text, Fonts.FontExtraExtraSmall, this.trackColor, new MBRectangleF(this.rectScrubber.X + this.rectScrubber.Width.Center(size.Width), this.rectScrubber.Y - size.Height - MBMetrics.Scale(1), size.Width, size.Height));
			}
		}

		// Events 		
		private void OnPanningBegan(MBTouchEvent e)
		{
            // The hit area reaches 10 scaled units beyond each side of the scrubber; the touch y
            // position is not checked.
            float hitOffset = MBMetrics.Scale(10);
            float hitLeft   = this.rectScrubber.X - hitOffset;
            float hitRight  = this.rectScrubber.Right + hitOffset;

            float xNow = e.GetX();
            if (xNow >= hitLeft && xNow <= hitRight)
            {
			    this.scrubbing = true;
			    this.scrubbingX = e.GetX();
			    this.scrubbingIntervalX = e.GetX();
            }
		}

		private void OnPanningChanged(MBTouchEvent e)
		{
			if (this.scrubbing)
			{
				var xNow = e.GetX();
				// Distance is measured from the interval anchor, not from the last touch, so steps
				// are taken against a stable reference.
				var xInterval = xNow - scrubbingIntervalX;

				var xAbs = Math.Abs(xInterval);
				var xSign = Math.Sign(xInterval);

				var newValue = this.value;
				while (xAbs > 0)
				{
					var intervalCount = this.maximum - this.minimum;
					var intervalWidth = this.rectTrack.Width / intervalCount;

					// Worked example: 10 intervals on a 230 track give 23 per step. A 50 move
					// steps at 50 and again at 27, then stops at 4, so Value changes by 2, the
					// anchor moves 46, and 4 carries over. Because the test is strict, a move of
					// exactly one width does not step. A width that is not positive, as when
					// Maximum is below Minimum, ends the loop.
					if (intervalWidth > 0 && intervalWidth < xAbs)
					{
						// Each step is clamped to the range; at the ends the anchor still moves
						// forward even though the value holds.
						newValue = Math.Min(this.maximum, Math.Max(this.minimum, newValue + xSign));
						xAbs -= intervalWidth;
						this.scrubbingIntervalX += intervalWidth * xSign;
					}
					else
					{
						break;
					}
				}

				if (newValue != this.value)
				{
					this.value = newValue;
					this.OnValueChanged();
				}

				var rectScrubber = this.rectScrubber;
				// The scrubber follows the finger by the truncated pixel delta, clamped so that
				// its horizontal centre stays between the track's ends.
				rectScrubber.X = Math.Min(this.rectTrack.Right - (rectScrubber.Width / 2), Math.Max(this.rectTrack.X - (rectScrubber.Width / 2), rectScrubber.X + (int)(xNow - this.scrubbingX)));
				this.rectScrubber = rectScrubber;
				
				this.scrubbingX = xNow;				
				this.SetNeedsDisplay();
			}
		}

		private void OnPanningEnded(MBTouchEvent e)
		{
			this.scrubbing = false;
			this.SetNeedsDisplay();
			// The relayout puts the scrubber back at the position for the current value, dropping
			// any offset left from the drag.
			this.SetNeedsLayout();
		}		

		// Events
		private void OnValueChanged()
		{
			if (this.ValueChanged != null)
			{				
				this.ValueChanged(this, EventArgs.Empty);
			}
		}

		// Private
		private void InitializeTheme()
		{					
			this.SetDrawingEnabled(true);			
            // Defaults: value label shown, and white scrubber and track.
            this.scrubberValueVisible   = true;
			this.scrubberColor          = Colors.White;
			this.trackColor             = Colors.White;
		}
	}

	////////////////////////////////////////////////////////////////////////////////
	internal class Slider : Control<MBSliderView>
	{	
		/// <summary>
		/// Each binding setter disposes the previous binding, then points the new one at this
		/// control's matching property and calls UpdateTarget so the source value is applied at
		/// once. OnDisposed clears all of them.
		/// </summary>
		private Data.Binding maximumBinding;
		private Data.Binding minimumBinding;
		private Data.Binding scrubberColorBinding;
		private Data.Binding trackColorBinding;
		private Data.Binding valueBinding;				
        private Data.Binding scrubberValueVisibleBinding;
        private Data.Binding fillTrackBinding;
        private Data.Binding scrubberImageBinding;

		public Slider() : base(new MBSliderView())
		{
			this.InitializeTheme();
		}

		public int Maximum
		{
            get { return this.View.Maximum; }
			set
			{	
                if (this.View.Maximum != value)
				{
                    this.View.Maximum = value;
					this.OnPropertyChanged ("Maximum");
				}
			}
		}

		public Data.Binding MaximumBinding
		{
			get { return this.maximumBinding; }
			set
			{
				if (this.maximumBinding != value)
				{
					if (this.maximumBinding != null)
					{
						this.maximumBinding.Dispose ();
					}
					this.maximumBinding = value;
					if (this.maximumBinding != null)
					{
						this.maximumBinding.Target = this;
						this.maximumBinding.TargetPath = "Maximum";
						this.maximumBinding.UpdateTarget ();
					}
					this.OnPropertyChanged ("MaximumBinding");
				}
			}
		}
		
		public int Minimum
		{
			get { return this.View.Minimum; }
			set
			{
				if (this.View.Minimum != value)
				{
                    this.View.Minimum = value;
					this.OnPropertyChanged ("Minimum");
				}
			}
		}

		public Data.Binding MinimumBinding
		{
			get { return this.minimumBinding; }
			set
			{
				if (this.minimumBinding != value)
				{
					if (this.minimumBinding != null)
					{
						this.minimumBinding.Dispose ();
					}
					this.minimumBinding = value;
					if (this.minimumBinding != null)
					{
						this.minimumBinding.Target = this;
						this.minimumBinding.TargetPath = "Minimum";
						this.minimumBinding.UpdateTarget ();
					}
					this.OnPropertyChanged ("MinimumBinding");
				}
			}
		}

		public MBColor ScrubberColor
		{
			get { return this.View.ScrubberColor; }
			set
			{
				if (!MBColor.Equals (this.View.ScrubberColor, value))
				{
                    this.View.ScrubberColor = value;
					this.OnPropertyChanged ("ScrubberColor");
				}
			}
		}

		public Data.Binding ScrubberColorBinding
		{
			get { return this.scrubberColorBinding; }
			set
			{
				if (this.scrubberColorBinding != value)
				{
					if (this.scrubberColorBinding != null)
					{
						this.scrubberColorBinding.Dispose ();
					}
					this.scrubberColorBinding = value;
					if (this.scrubberColorBinding != null)
					{
						this.scrubberColorBinding.Target = this;
						this.scrubberColorBinding.TargetPath = "ScrubberColor";
						this.scrubberColorBinding.UpdateTarget ();
					}
					this.OnPropertyChanged ("ScrubberColorBinding");
				}
			}
		}

		public MBColor TrackColor
		{
			get { return this.View.TrackColor; }
			set
			{
				if (!MBColor.Equals (this.View.TrackColor, value))
				{
                    this.View.TrackColor = value;
					this.OnPropertyChanged ("TrackColor");
				}				
			}
		}

		public Data.Binding TrackColorBinding
		{
			get { return this.trackColorBinding; }
			set
			{
				if (this.trackColorBinding != value)
				{
					if (this.trackColorBinding != null)
					{
						this.trackColorBinding.Dispose ();
					}
					this.trackColorBinding = value;
					if (this.trackColorBinding != null)
					{
						this.trackColorBinding.Target = this;
						this.trackColorBinding.TargetPath = "TrackColor";
						this.trackColorBinding.UpdateTarget ();
					}
					this.OnPropertyChanged ("TrackColorBinding");
				}
			}
		}
				
		/// <summary>
		/// Setting Value here does not raise the view's ValueChanged, so change notification for
		/// this path comes only from OnPropertyChanged.
		/// </summary>
		public int Value
		{
			get { return this.View.Value; }
			set
			{
				if (this.View.Value != value)
				{
                    this.View.Value = value;
					this.OnPropertyChanged ("Value");
				}
			}
		}

		public Data.Binding ValueBinding
		{
			get { return this.valueBinding; }
			set
			{
				if (this.valueBinding != value)
				{
					if (this.valueBinding != null)
					{
						this.valueBinding.Dispose ();
					}
					this.valueBinding = value;
					if (this.valueBinding != null)
					{
						this.valueBinding.Target = this;
						this.valueBinding.TargetPath = "Value";
						this.valueBinding.UpdateTarget ();
					}
					this.OnPropertyChanged ("ValueBinding");
				}
			}
		}

		public bool FillTrack
		{
            get { return this.View.FillTrack; }
			set
			{
				if (this.View.FillTrack != value)
				{
                    this.View.FillTrack = value;
					this.OnPropertyChanged ("FillTrack");
				}		
			}
		}

		public Data.Binding FillTrackBinding
		{
			get { return this.fillTrackBinding; }
			set
			{
				if (this.fillTrackBinding != value)
				{
					if (this.fillTrackBinding != null)
					{
						this.fillTrackBinding.Dispose ();
					}
					this.fillTrackBinding = value;
					if (this.fillTrackBinding != null)
					{
						this.fillTrackBinding.Target = this;
						this.fillTrackBinding.TargetPath = "FillTrack";
						this.fillTrackBinding.UpdateTarget ();
					}
					this.OnPropertyChanged ("FillTrackBinding");
				}
			}
		}

		public bool ScrubberValueVisible
		{
            get { return this.View.ScrubberValueVisible; }
			set
			{
				if (this.View.ScrubberValueVisible != value)
				{
                    this.View.ScrubberValueVisible = value;
					this.OnPropertyChanged ("ScrubberValueVisible");
				}
			}
		}

		public Data.Binding ScrubberValueVisibleBinding
		{
			get { return this.scrubberValueVisibleBinding; }
			set
			{
				if (this.scrubberValueVisibleBinding != value)
				{
					if (this.scrubberValueVisibleBinding != null)
					{
						this.scrubberValueVisibleBinding.Dispose ();
					}
					this.scrubberValueVisibleBinding = value;
					if (this.scrubberValueVisibleBinding != null)
					{
						this.scrubberValueVisibleBinding.Target = this;
						this.scrubberValueVisibleBinding.TargetPath = "ScrubberValueVisible";
						this.scrubberValueVisibleBinding.UpdateTarget ();
					}
					this.OnPropertyChanged ("ScrubberValueVisibleBinding");
				}
			}
		}

        public MBImage ScrubberImage
        {
            get { return this.View.ScrubberImage; }
            set
            {
                if (!MBImage.Equals(this.View.ScrubberImage, value))
                {
                    // The view disposes the previously set image and masks the new one with the
                    // theme colour.
                    this.View.ScrubberImage = value;
                    this.OnPropertyChanged("ScrubberImage");
                }
            }
        }

        public Data.Binding ScrubberImageBinding
        {
            get { return scrubberImageBinding; }
            set
            {
                if (this.scrubberImageBinding != value)
                {
                    if (this.scrubberImageBinding != null)
                    {
                        this.scrubberImageBinding.Dispose();
                    }
                    this.scrubberImageBinding = value;
                    if (this.scrubberImageBinding != null)
                    {
                        this.scrubberImageBinding.Target = this;
                        this.scrubberImageBinding.TargetPath = "ScrubberImage";
                        this.scrubberImageBinding.UpdateTarget();
                    }
                    this.OnPropertyChanged("ScrubberImageBinding");
                }
            }
        }

		/// <summary>
		/// Setting each binding to null disposes it through its setter. The handler is unsubscribed
		/// before base disposal so the view holds no reference back to this control.
		/// </summary>
		protected override void OnDisposed()
		{
			this.MaximumBinding = null;
			this.MinimumBinding = null;
			this.ScrubberColorBinding = null;
            this.ScrubberImageBinding = null;
			this.TrackColorBinding = null;
			this.ValueBinding = null;
			this.ScrubberValueVisibleBinding = null;
            this.FillTrackBinding = null;
            this.View.ValueChanged -= OnValueChanged;
            
            base.OnDisposed();
		}
		
		private void OnValueChanged(object sender, EventArgs e)
		{
			// Drags in the view report their changes here, and they are republished as a "Value"
			// property change so bindings and listeners see them.
			this.OnPropertyChanged ("Value");            
		}

		// Private
		private void InitializeTheme()
		{
            // Subscribed once for the control's lifetime; the matching unsubscribe is in
            // OnDisposed.
            this.View.ValueChanged += OnValueChanged;
		}
	}
}
