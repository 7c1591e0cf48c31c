/*
 * A fixed-height search bar: a leading icon slot that shows either the search button or the back
 * button, a progress circle that can take over that slot, and a text input that fills the rest.
 * Two MBAnimationInOut objects built in InitializeTheme drive the swaps: IsSearchVisible
 * cross-fades the search and back buttons, and IsSearchLoading cross-fades the back button and the
 * progress circle, each passing a lambda that fixes the final visibility. The events forward
 * straight to the buttons' Clicked and the input's TextChanged, and Color tints icons, caret and
 * progress colours together.
 */
using System;
using Android.Graphics;
using Android.Runtime;
using Dorladex.Resources;
using Strings = Dorladex.Resources.Strings;

namespace Dorladex.Controls.Specialized
{
    internal class MBPickBillersCategoryPanelSearchHeader : MBView
    {

		// Constructor
		// ---------------------------------------------
        public MBPickBillersCategoryPanelSearchHeader()
            : base()
        {
            // Only this constructor builds the subviews and animations; the handle constructor
            // leaves all of them null.
            InitializeTheme();
        }
        public MBPickBillersCategoryPanelSearchHeader(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        { }


		// Static Properties
		// ---------------------------------------------
		private static readonly float Padding = MBMetrics.Scale(10);
		/// <summary>
		/// Fixed height returned by OnMeasure whatever height is offered.
		/// </summary>
		private static readonly float HeaderHeight = MBMetrics.Scale(60);


		// Private Properties
		// ---------------------------------------------
		MBColor color;
		MBButton buttonBack;
		MBButton buttonSearch;
		MBFormInputField input;
		MBProgressCircle progress;
		/// <summary>
		/// Requested states of the two animations; each setter starts an animation only when the
		/// value flips, so repeating the same assignment does nothing.
		/// </summary>
		bool isSearchLoading;
		bool isSearchVisible;
		/// <summary>
		/// Swaps the icon slot between the search button (out state) and the back button (in
		/// state).
		/// </summary>
		MBAnimationInOut animationImage;
		/// <summary>
		/// Swaps the icon slot between the back button (out state) and the progress circle (in
		/// state).
		/// </summary>
		MBAnimationInOut animationLoading;


		// Events
		// ---------------------------------------------
		public event EventHandler BackButtonTapped
        {
            add { buttonBack.Clicked += value; }
            remove { buttonBack.Clicked -= value; }
        }
        public event EventHandler SearchButtonTapped
        {
            add { buttonSearch.Clicked += value; }
            remove { buttonSearch.Clicked -= value; }
        }
        /// <summary>
        /// Query change notifications come straight from the input field's TextChanged event.
        /// </summary>
        public event EventHandler SearchQueryChanged
        {
            add { input.TextChanged += value; }
            remove { input.TextChanged -= value; }
        }


		// Properties
		// ---------------------------------------------
		public MBColor Color
		{
			get { return color; }
			set
            {
                if (color != value)
                {
					color = value;

					// Icons take Color, and their pressed state takes the 0.5 Transparent variant.
					buttonSearch.ImageColor = color;
                    buttonSearch.ImagePressColor = color.Transparent(0.5f);
                    buttonBack.ImageColor = color;
                    buttonBack.ImagePressColor = color.Transparent(0.5f);

                    input.CaretColor = color;

                    // The progress circle runs from the 0.25 to the 0.5 Transparent variant of the
                    // new colour.
                    progress.ColorStart = value.Transparent(0.25f);
                    progress.ColorEnd = value.Transparent(0.5f);

					SetNeedsDisplay();
                }
            }
		}
		public string SearchQuery
		{
			get { return input.Text; }
			set
			{
				// The guard leaves the input untouched when the text already matches; no layout is
				// requested, since OnMeasure gives the bar a fixed size.
				if (input.Text != value)
				{
					input.Text = value;
				}
			}
		}
		public bool IsSearchVisible
		{
			get { return isSearchVisible; }
            set
            {
                if (isSearchVisible != value)
                {
                    isSearchVisible = value;

					// Showing search animates the back button in, and the lambda sets the end
					// state of back visible and search hidden; hiding search does the reverse.
					if (isSearchVisible)
					{
						animationImage.AnimateIn(() =>
						{
							buttonBack.SetVisibility(true);
							buttonSearch.SetVisibility(false);
						});
					}
					else
					{
						animationImage.AnimateOut(() =>
						{
							buttonBack.SetVisibility(false);
							buttonSearch.SetVisibility(true);
						});
					}
                }
            }
		}
		public bool IsSearchLoading
		{
			get { return isSearchLoading; }
            set
            {
                if (isSearchLoading != value)
                {
                    isSearchLoading = value;
					// Loading puts the spinner in the back button's slot; turning it off shows the
					// back button again and hides the spinner, whatever IsSearchVisible holds.
					if (isSearchLoading)
					{
						animationLoading.AnimateIn(() =>
						{
							buttonBack.SetVisibility(false);
							progress.SetVisibility(true);
						});
					}
					else
					{
						animationLoading.AnimateOut(() =>
						{
							buttonBack.SetVisibility(true);
							progress.SetVisibility(false);
						});
					}
                }
            }
		}
        public void FocusOnInput()
        {
            input.Focus();
        }
        public void RemoveFocusFromInput()
        {
            input.RemoveFocus();
        }

		// Dispose
		// ---------------------------------------------
        protected override void OnDisposed()
        {
            // Each subview is detached, disposed and nulled before the base cleanup, and the null
            // checks skip any already released.
            if (buttonSearch != null)
            {
                buttonSearch.RemoveFromSuperview();
                buttonSearch.Dispose();
                buttonSearch = null;
            }
            if (buttonBack != null)
			{
				buttonBack.RemoveFromSuperview();
				buttonBack.Dispose();
				buttonBack = null;
			}
            if (input != null)
            {
                input.RemoveFromSuperview();
                input.Dispose();
                input = null;
            }
            if (progress != null)
            {
                progress.RemoveFromSuperview();
                progress.Dispose();
                progress = null;
            }
            base.OnDisposed();
        }


		// Events - Override
		// ---------------------------------------------
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            return new MBSizeF(size.Width, HeaderHeight);
        }
        protected override void OnLayout(bool changed)
        {
            // Layout runs left to right inside a frame inset by Padding on both sides; e.g. at
            // width 360 and padding 10 the content area starts at x 10 and is 340 wide.
            var padding = Padding;
            var frame = GetRelativeFrame();
            frame.X = padding;
            frame.Width -= padding * 2;
            var size = frame.Size;

            var imageSearchSize = buttonSearch.Measure(size);
            var imageSearchFrame = new MBRectangleF(frame.X, (frame.Height).Center(imageSearchSize.Height), imageSearchSize.Width, imageSearchSize.Height);
            buttonSearch.SetFrame(imageSearchFrame);
            // The back and search buttons share one frame, so swapping them never moves the input
            // or the spinner.
            buttonBack.SetFrame(imageSearchFrame);

			// Advance past the icon and one more padding: with a 30-wide icon, x becomes 10 + 30 +
			// 10 = 50 and the width left is 340 - 30 - 10 = 300.
			frame.X += imageSearchSize.Width;
            frame.X += padding;
            size.Width -= imageSearchSize.Width;
            size.Width -= padding;

            var progressSize = progress.Measure(size);
            // The spinner is centred within the icon slot rather than placed after it, so during
            // loading it takes the back button's place.
            progress.SetFrame(new MBRectangleF(
                imageSearchFrame.X + (imageSearchSize.Width).Center(progressSize.Width),
                frame.Height.Center(progressSize.Height),
                progressSize.Width,
                progressSize.Height));

            var inputSize = input.Measure(size);
            // The input spans all the remaining width, in the example from x 50 to 350, which
            // leaves the right-hand padding free; only its height comes from Measure.
            input.SetFrame(new MBRectangleF(frame.X, size.Height.Center(inputSize.Height), size.Width, inputSize.Height));

			base.OnLayout(changed);
        }


		// Private - Theme
		// ---------------------------------------------
        private void InitializeTheme()
        {
			// The search button starts visible and the back button hidden, which matches
			// IsSearchVisible and IsSearchLoading both starting false.
			buttonSearch = new MBButton()
            {
				BackgroundColor = Colors.Transparent,
                BackgroundPressColor = Colors.Transparent,
                BorderThickness = MBThickness.Empty,
                Image = new MBImage("Images/firstrun_search"),
                IsKeyboardHiddenOnClick = false,
                Sound = Sounds.Button
            };
            AddSubview(buttonSearch);

			buttonBack = new MBButton()
            {
				BackgroundColor = Colors.Transparent,
                BackgroundPressColor = Colors.Transparent,
                BorderThickness = MBThickness.Empty,
                Image = new MBImage("Images/arrow_back"),
				IsKeyboardHiddenOnClick = false,
                Sound = Sounds.Back
            };
			buttonBack.SetVisibility(false);
            AddSubview(buttonBack);

			input = new MBFormInputField()
			{
				Corners = MBCorners.All,
				CornerRadius = 5f,
				Font = Fonts.FontNormal,
				Padding = new MBThickness(7f, 10f, 7f, 10f),
				PlaceholderMode = MBFormPlaceholderMode.Classic,
                PlaceholderText = Strings.SearchWatermark,
				ReturnKeyType = MBReturnKeyType.Search
            };
            AddSubview(input);

            progress = new MBProgressCircle();
            progress.Stroke = MBMetrics.Scale(4);
			progress.SquareSize = MBMetrics.Scale(26);
            AddSubview(progress);

			// The first lambda builds the in-animation and the second builds the out-animation;
			// each call returns a fresh MBAnimationSet pairing a 250 ms fade-in with a 250 ms
			// fade-out.
			animationImage = new MBAnimationInOut(
				() =>
				{
					// The incoming back button is made visible at zero opacity first, so the
					// fade-in has a shown view that starts fully transparent.
					buttonBack.SetVisibility(true);
					buttonBack.Opacity = 0f;
					var transitionTime = TimeSpan.FromMilliseconds(250f);
					var set = new MBAnimationSet();
					set.Add(MBAnimation.FadeInView(buttonBack, transitionTime));
					set.Add(MBAnimation.FadeOutView(buttonSearch, transitionTime));
					return set;
				},
				() =>
                {
					// Mirror of the in-animation: the search button is shown at zero opacity and
					// fades in while the back button fades out.
					buttonSearch.SetVisibility(true);
					buttonSearch.Opacity = 0f;
                    var transitionTime = TimeSpan.FromMilliseconds(250f);
                    var set = new MBAnimationSet();
                    set.Add(MBAnimation.FadeInView(buttonSearch, transitionTime));
                    set.Add(MBAnimation.FadeOutView(buttonBack, transitionTime));
                    return set;
                });

			animationLoading = new MBAnimationInOut(
				() =>
				{
                    // The spinner follows the same rule: it starts at zero opacity before it is
                    // shown, then fades in as the back button fades out.
                    progress.Opacity = 0f;
					progress.SetVisibility(true);
					var transitionTime = TimeSpan.FromMilliseconds(250f);
					var set = new MBAnimationSet();
					set.Add(MBAnimation.FadeInView(progress, transitionTime));
					set.Add(MBAnimation.FadeOutView(buttonBack, transitionTime));
                    return set;
                },
				() =>
                {
					// This out branch makes buttonBack visible at zero opacity while it fades it
					// in.
					buttonBack.Opacity = 0f;
					buttonBack.SetVisibility(true);
					var transitionTime = TimeSpan.FromMilliseconds(250f);
					var set = new MBAnimationSet();
					set.Add(MBAnimation.FadeInView(buttonBack, transitionTime));
					set.Add(MBAnimation.FadeOutView(progress, transitionTime));
                    return set;
                });
        }
    }
}
