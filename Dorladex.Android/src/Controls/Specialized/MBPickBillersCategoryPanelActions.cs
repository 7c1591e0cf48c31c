/*
 * A bottom action bar with a forward button on the right and a back button on the left, both built
 * once in InitializeTheme and then driven only through the wrapper properties and events. Color,
 * NextText, BackText and IsBackButtonVisible push their values onto the two buttons, and the text
 * and visibility setters also request a fresh layout. OnMeasure sizes the bar from the forward
 * button's height, OnLayout pins each button to its own edge, and OnDraw adds a thin separator
 * along the top edge in the half-transparent variant of Color.
 */
using System;
using Android.Graphics;
using Android.Runtime;
using Dorladex.Resources;
using Strings = Dorladex.Resources.Strings;

namespace Dorladex.Controls.Specialized
{
    internal class MBPickBillersCategoryPanelActions : MBView
    {

		// Constructor
		// ---------------------------------------------
        public MBPickBillersCategoryPanelActions()
            : base()
        {
            // Only this constructor builds the buttons; the handle constructor below skips
            // InitializeTheme, so the events and properties that reach nextButton or backButton
            // expect this path to have run.
            InitializeTheme();
        }
        public MBPickBillersCategoryPanelActions(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        { }


		// Static Properties
		// ---------------------------------------------
		private static readonly float PaddingHeight = MBMetrics.Scale(8);
		/// <summary>
		/// Horizontal inset of each button from its side, and of the separator from both ends.
		/// </summary>
		private static readonly float PaddingWidth = MBMetrics.Scale(15);
		/// <summary>
		/// Separator thickness, not passed through MBMetrics.Scale like the paddings above.
		/// </summary>
		private static readonly float SeparatorHeight = 1;


		// Private Properties
		// ---------------------------------------------
		private MBColor color;
		private MBTextButton nextButton;
		private MBTextButton backButton;


		// Events
		// ---------------------------------------------
		public event EventHandler NextButtonTapped
		{
            // Handlers attach straight to the button's Clicked event, with no forwarding layer in
            // this class.
            add { nextButton.Clicked += value; }
            remove { nextButton.Clicked -= value; }
		}
		public event EventHandler BackButtonTapped
		{
            add { backButton.Clicked += value; }
            remove { backButton.Clicked -= value; }
        }


		// Properties
		// ---------------------------------------------
		public MBColor Color
		{
			get { return color; }
			set
			{
				// Equal values skip restyling both buttons; only colours change here, so no layout
				// pass is requested.
				if (color != value)
				{
					color = value;

					nextButton.ImageColor = color;
					nextButton.ImagePressColor = color.Transparent(0.5f);
					nextButton.TextColor = color;
					nextButton.TextPressColor = color.Transparent(0.5f);

                    backButton.ImageColor = color;
                    backButton.ImagePressColor = color.Transparent(0.5f);
                    backButton.TextColor = color;
                    backButton.TextPressColor = color.Transparent(0.5f);

                }
			}
		}
		public string NextText
		{
            get { return nextButton.Text; }
            set
            {
                if (nextButton.Text != value)
                {
                    nextButton.Text = value;

                    // The text changes the button's measured width, and OnLayout places the
                    // forward button from that width against the right edge.
                    this.SetNeedsLayout();
                }
            }
		}
		public string BackText
		{
			get { return backButton.Text; }
			set
			{
				if (backButton.Text != value)
				{
                    backButton.Text = value;

					this.SetNeedsLayout();
				}
			}
		}
		public bool IsBackButtonVisible
		{
			get { return backButton.GetVisibility(); }
			set
			{
				if (backButton.GetVisibility() != value)
				{
					backButton.SetVisibility(value);

					this.SetNeedsLayout();
				}
			}
		}

		// Dispose
		// ---------------------------------------------
        protected override void OnDisposed()
        {
			// Each button is detached, disposed and nulled before the base cleanup; the null
			// checks let a later pass skip buttons already released.
			if (nextButton != null)
			{
                nextButton.RemoveFromSuperview();
                nextButton.Dispose();
                nextButton = null;
			}
            if (backButton != null)
            {
                backButton.RemoveFromSuperview();
                backButton.Dispose();
                backButton = null;
            }
            base.OnDisposed();
        }


		// Events - Override
		// ---------------------------------------------
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
			// Height comes from the forward button alone plus padding above and below, e.g. a
			// 40-unit button with Scale(8) at 8 gives 40 + 8 * 2 = 56.
			var buttonSize = nextButton.Measure(size);

			return new MBSizeF(size.Width, buttonSize.Height + PaddingHeight * 2f);
        }
        protected override void OnLayout(bool changed)
        {
			var frame = GetRelativeFrame();
			var size = frame.Size;
			var nextButtonSize = nextButton.Measure(size);
			var backButtonSize = backButton.Measure(size);

			// Right-aligned: with a 360-wide bar, a 100-wide button and a padding of 15, x = 360 -
			// 100 - 15 = 245.
			nextButton.SetFrame(new MBRectangleF(size.Width - nextButtonSize.Width - PaddingWidth, size.Height.Center(nextButtonSize.Height), nextButtonSize.Width, nextButtonSize.Height));
			// The back button takes the mirror position, starting one padding in from the left
			// edge.
			backButton.SetFrame(new MBRectangleF(PaddingWidth, size.Height.Center(backButtonSize.Height), backButtonSize.Width, backButtonSize.Height));

			base.OnLayout(changed);
        }
        protected override void OnDraw(MBCanvas canvas)
        {
			var frame = GetRelativeFrame();
			canvas.SaveState();
            canvas.SetFillColor(color.Transparent(0.5f));
            // A strip SeparatorHeight high at y 0, inset by PaddingWidth at both ends, e.g. 360 -
            // 15 * 2 = 330 wide in a 360-wide bar.
            canvas.FillRect(new MBRectangleF(PaddingWidth, 0, frame.Width - PaddingWidth * 2f, SeparatorHeight));
			canvas.RestoreState();

            base.OnDraw(canvas);
        }


		// Private - Theme
		// ---------------------------------------------
        private void InitializeTheme()
        {
            SetDrawingEnabled(true);
            // Both buttons share the bold font; ImageAlignment puts each arrow on the outer side,
            // and ImagePadding spaces it from the text.
            nextButton = new MBTextButton()
            {
                Font = Fonts.FontMediumBold,
                Image = new MBImage("Images/arrow_forward_small"),
                ImageAlignment = MBTextAlignment.Right,
                ImagePadding = new MBThickness(0f, 6f, 0f, 0f),
            };

            backButton = new MBTextButton()
            {
                Font = Fonts.FontMediumBold,
                Image = new MBImage("Images/arrow_back_small"),
                ImageAlignment = MBTextAlignment.Left,
                ImagePadding = new MBThickness(0f, 0f, 0f, 6f),
            };

            AddSubviews(nextButton, backButton);
        }
    }
}
