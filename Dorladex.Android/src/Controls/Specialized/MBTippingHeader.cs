/*
 * Draws a tipping banner with one of three looks chosen by TippingType: two charity layouts with
 * title, details text and a logo, or a default layout with a progress gauge. LoadImages swaps the
 * image set whenever the type changes. Step picks which of the loaded step images is shown.
 * OnLayout computes the drawing rectangles into fields, and OnDraw paints with those fields, so
 * any change that moves content calls both SetNeedsDisplay and SetNeedsLayout. A tap on the help
 * button is passed on as the HelpClicked event.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Interop;
using Dorladex.Models;

namespace Dorladex.Controls.Specialized
{
  internal class MBTippingHeader : MBView
  {
    private static readonly float Padding = MBMetrics.Scale(18);
    private static readonly float TopPadding = MBMetrics.Scale(18);
    private static readonly float CharityPadding = MBMetrics.Scale(10);
    private static readonly float Spacing = MBMetrics.Scale(3);

    private MBImage backgroundImage;
    private MBImage visibleStepImage;
    private MBImage charityImage;
    private MBButton helpButton;
    private MBImage step1Image;
    private MBImage step2Image;
    private MBImage step3Image;
    private MBImage step4Image;
    private MBImage step5Image;
    /// <summary>
    /// Rectangles written by OnLayout and read back by OnDraw; they hold stale values until a
    /// layout pass has run.
    /// </summary>
    private MBRectangleF backgroundRect;
    private MBRectangleF foregroundRect;
    private MBRectangleF charityRect;
    private MBRectangleF titleRect;
    private MBRectangleF detailsRect;
    private int step;
    private string title;
    private string details;
    private TippingType tippingType;

    public MBTippingHeader()
    {
      InitializeTheme();
    }

    public MBTippingHeader(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
    {
    }

    public event EventHandler HelpClicked;

    public string Title
    {
      get { return title; }
      set
      {
        if (title != value)
        {
          title = value;
          SetNeedsDisplay();
          this.SetNeedsLayout();
        }
      }
    }

    public MBImage BackgroundImage
    {
      get { return backgroundImage; }
      set
      {
        if (backgroundImage != value)
        {
          backgroundImage = value;
          SetNeedsDisplay();
          this.SetNeedsLayout();
        }
      }
    }

    public int Step
    {
      get { return step; }
      set
      {
        // Values outside 0 to 5 are ignored, and so is a repeat of the current step.
        if (step != value && value >= 0 && value <= 5)
        {
          step = value;

          // Step 0 hides the step image. Steps 1 to 5 point at whichever stepNImage fields the
          // current TippingType's LoadImages call set.
          switch (step)
          {
            case 0:
              visibleStepImage = null;
              break;
            case 1:
              visibleStepImage = step1Image;
              break;
            case 2:
              visibleStepImage = step2Image;
              break;
            case 3:
              visibleStepImage = step3Image;
              break;
            case 4:
              visibleStepImage = step4Image;
              break;
            case 5:
              visibleStepImage = step5Image;
              break;
          }

          SetNeedsDisplay();
          this.SetNeedsLayout();
        }
      }
    }

    public TippingType TippingType
    {
      get { return tippingType; }
      set
      {
        if (tippingType != value)
        {
          // LoadImages must run before layout and drawing, because both read the new background,
          // charity and step images.
          tippingType = value;
          LoadImages();
          SetNeedsDisplay();
          this.SetNeedsLayout();
        }
      }
    }

    /// <summary>
    /// The height comes from the background image's intrinsic height, and the width is whatever was
    /// offered.
    /// </summary>
    protected override MBSizeF OnMeasure(MBSizeF size)
    {
      var backgroundSize = backgroundImage.IntrinsicSize;
      return new MBSizeF(size.Width, backgroundSize.Height);
    }

    protected override void OnLayout(bool changed)
    {
      MBRectangleF frame = GetRelativeFrame();
      MBSizeF size = frame.Size;
      MBSizeF backgroundSize = backgroundImage.IntrinsicSize;
      backgroundRect = new MBRectangleF(frame.Width.Center(backgroundSize.Width), 0, backgroundSize.Width, backgroundSize.Height);

      // The two charity branches differ only in the details width (half versus width / 2.2), the
      // line limit (2 versus 4) and where the logo sits.
      if (tippingType == TippingType.FeedingAmerica)
      {
        MBTextSizeF titleSize = MeasureText(title, Fonts.FontMediumLargeBold, size.Width, MBTextFlow.Truncate);
        titleRect = new MBRectangleF(Padding, TopPadding, titleSize.Width, titleSize.Height);

        MBTextSizeF detailsSize = MeasureText(details, Fonts.FontSmall, size.Width / 2, MBTextFlow.WordWrap, 2);
        detailsRect = new MBRectangleF(Padding, titleRect.Bottom, detailsSize.Width, detailsSize.Height);

        MBSizeF foregroundSize = step1Image.IntrinsicSize;
        // The step image starts just right of the horizontal midpoint, at width / 2 + Padding,
        // beside the text column.
        foregroundRect = new MBRectangleF(size.Width / 2 + Padding, 0, foregroundSize.Width, foregroundSize.Height);

        MBSizeF charityImageSize = charityImage.IntrinsicSize;
        // The logo is pinned to the bottom-right corner, inset by CharityPadding; with a 400 by
        // 200 frame, a 100 by 40 logo and CharityPadding of 10, it lands at x 290, y 150.
        charityRect = new MBRectangleF(size.Width - charityImageSize.Width - CharityPadding,
                                       size.Height - charityImageSize.Height - CharityPadding,
                                       charityImageSize.Width,
                                       charityImageSize.Height);
      }
      else if (tippingType == TippingType.AnimalHumaneSociety)
      {
        MBTextSizeF titleSize = MeasureText(title, Fonts.FontMediumLargeBold, size.Width, MBTextFlow.Truncate);
        titleRect = new MBRectangleF(Padding, TopPadding, titleSize.Width, titleSize.Height);

        MBTextSizeF detailsSize = MeasureText(details, Fonts.FontSmall, size.Width / 2.2f, MBTextFlow.WordWrap, 4);
        detailsRect = new MBRectangleF(Padding, titleRect.Bottom, detailsSize.Width, detailsSize.Height);

        MBSizeF foregroundSize = step1Image.IntrinsicSize;
        foregroundRect = new MBRectangleF(size.Width / 2 + Padding, 0, foregroundSize.Width, foregroundSize.Height);

        MBSizeF charityImageSize = charityImage.IntrinsicSize;
        // This logo is pinned to the bottom-left instead, inset by Padding on both sides.
        charityRect = new MBRectangleF(Padding,
                                       size.Height - charityImageSize.Height - Padding,
                                       charityImageSize.Width,
                                       charityImageSize.Height);
      }
      else if (visibleStepImage != null)
      {
        MBSizeF foregroundSize = visibleStepImage.IntrinsicSize;
        // The gauge's top is set half its height plus 10 above the bottom; with height 200 and a
        // gauge 80 tall, y = 200 − (40 + 10) = 150.
        foregroundRect = new MBRectangleF(0, size.Height - ((foregroundSize.Height / 2) + 10), foregroundSize.Width, foregroundSize.Height);
      }

      PositionHelp(frame);
    }

    protected void PositionHelp(MBRectangleF rect)
    {
      helpButton.SetNeedsLayout();
      MBSizeF helpSize = helpButton.Measure(rect.Size);
      // The help button goes at the top-right, inset by CharityPadding from the right edge and by
      // TopPadding from the top, at its measured size.
      helpButton.SetFrame(new MBRectangleF(rect.Width - helpSize.Width - CharityPadding, TopPadding, helpSize.Width, helpSize.Height), false);
    }

    protected override void OnDraw(MBCanvas canvas)
    {
      MBRectangleF frame = GetRelativeFrame();

      backgroundImage.SetBounds(backgroundRect);
      backgroundImage.Draw(canvas);

      // Title, details and logo are drawn only for the two charity types. The step image below is
      // drawn for any type whenever one is visible.
      if (tippingType == TippingType.FeedingAmerica)
      {
        DrawText(canvas, title, Fonts.FontMediumLargeBold, Colors.WhiteText, titleRect, MBTextFlow.Truncate);
        DrawText(canvas, details, Fonts.FontSmall, Colors.WhiteText, detailsRect, MBTextAlignment.Left, MBTextFlow.WordWrap, 2);

        charityImage.SetBounds(charityRect);
        charityImage.Draw(canvas);
      }
      else if (tippingType == TippingType.AnimalHumaneSociety)
      {
        DrawText(canvas, title, Fonts.FontMediumLargeBold, Colors.WhiteText, titleRect, MBTextFlow.Truncate);
        DrawText(canvas, details, Fonts.FontSmall, Colors.WhiteText, detailsRect, MBTextAlignment.Left, MBTextFlow.WordWrap, 4);

        charityImage.SetBounds(charityRect);
        charityImage.Draw(canvas);
      }

      if (visibleStepImage != null)
      {
        visibleStepImage.SetBounds(foregroundRect);
        visibleStepImage.Draw(canvas);
      }
    }

    protected override void OnDisposed()
    {
      // The button is null when the instance came from the handle constructor, which skips
      // InitializeTheme.
      if (helpButton != null)
      {
        helpButton.Clicked -= OnHelpClicked;
        helpButton.RemoveFromSuperviewAndDispose();
        helpButton = null;
      }

      base.OnDisposed();
    }

    /// <summary>
    /// Overrides can change what a help tap does; the base version raises HelpClicked if anyone
    /// subscribed.
    /// </summary>
    protected virtual void OnHelp()
    {
      HelpClicked?.Invoke(this, EventArgs.Empty);
    }

    private void OnHelpClicked(object sender, EventArgs e)
    {
      OnHelp();
    }

    /// <summary>
    /// The type picks the background, logo, step images and help icon tint. Each branch resets
    /// visibleStepImage without changing step, so the shown image reflects the new type until Step
    /// is next set to a different value.
    /// </summary>
    private void LoadImages()
    {
      if (tippingType == TippingType.FeedingAmerica)
      {
        this.SetBackground(Colors.TippingFeedingAmericaBackground);
        backgroundImage = new MBImage("Images/tip_header_charity_background");
        visibleStepImage = null;
        charityImage = new MBImage("Images/feeding_america");

        // Only three step images are assigned here.
        step1Image = new MBImage("Images/tip_plates_01");
        step2Image = new MBImage("Images/tip_plates_02");
        step3Image = new MBImage("Images/tip_plates_03");
        helpButton.ImageColor = Colors.DarkGrayText;
      }
      else if (tippingType == TippingType.AnimalHumaneSociety)
      {
        this.SetBackground(Colors.TippingAnimalHumaneSocietyBackground);
        backgroundImage = new MBImage("Images/tip_header_ahs_background");
        visibleStepImage = null;
        charityImage = new MBImage("Images/ahs_logo_large");
        helpButton.ImageColor = Colors.GrayText;
      }
      else
      {
        backgroundImage = new MBImage("Images/tip_header_mars");
        // The default type starts with a gauge visible, a separate instance loaded from the same
        // image as step1Image.
        visibleStepImage = new MBImage("Images/tip_gauge_1");
        step1Image = new MBImage("Images/tip_gauge_1");
        step2Image = new MBImage("Images/tip_gauge_2");
        step3Image = new MBImage("Images/tip_gauge_3");
        step4Image = new MBImage("Images/tip_gauge_4");
        step5Image = new MBImage("Images/tip_gauge_5");
        helpButton.ImageColor = Colors.LightGrayText;
      }
    }

    /// <summary>
    /// Called only from the parameterless constructor, so views built from a handle skip this
    /// setup.
    /// </summary>
    private void InitializeTheme()
    {
      title = Dorladex.Resources.Strings.TipUpsellTitle;
      details = Dorladex.Resources.Strings.TippingHeaderDetails;

      helpButton = new MBButton(MBButtonStyle.None)
      {
        BackgroundColor = Colors.Transparent,
        BackgroundPressColor = Colors.Transparent,
        BorderThickness = MBThickness.Empty,
        Image = new MBImage("Images/command_tip_help"),
        ImageColor = Colors.DarkGrayText,
        ImagePressColor = Colors.ThemeDark,
        Padding = MBThickness.Empty
      };

      helpButton.Clicked += OnHelpClicked;
      AddSubview(helpButton);

      // The button must exist before LoadImages runs, because every LoadImages branch sets
      // helpButton.ImageColor.
      LoadImages();
      SetDrawingEnabled(true);
    }
  }
}
