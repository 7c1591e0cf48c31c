/*
 * Shows a row of five star buttons that works as a rating input. Tapping a star, or setting
 * Rating, stores a count from 1 to that star and calls UpdateStars, which swaps each button
 * between the filled and outline images and then raises RatingChanged. Layout places the stars as
 * squares sized to the view's height, and measuring returns the offered size unchanged.
 */
using System;
using Dorladex;
using Dorladex.Models;

namespace Dorladex.Controls.Specialized
{
  internal class MBSupportRating : MBView
  {
    private static readonly float Padding = MBMetrics.Scale(15);
    private MBButton[] stars;
    private int rating;

    public MBSupportRating()
    {
      InitializeTheme();
    }

    public MBSupportRating(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
    {
    }

    public event EventHandler RatingChanged;

    public int Rating
    {
      get { return rating; }
      set
      {
        // Equal values return early, so the images are not reloaded and RatingChanged does not
        // fire.
        if (rating != value)
        {
          rating = value;
          UpdateStars();
        }
      }
    }

    protected override void OnDisposed()
    {
      foreach (var star in stars)
      {
        star.Clicked -= OnStarClicked;
      }

      base.OnDisposed();
    }

    protected override void OnLayout(bool changed)
    {
      PositionViews();
    }

    protected override MBSizeF OnMeasure(MBSizeF size)
    {
      return PositionViews(size, position: false);
    }

    private void PositionViews()
    {
      var frame = GetRelativeFrame();
      PositionViews(frame.Size, position: true);
    }

    /// <summary>
    /// With position false this only measures and returns the offered size as is. When positioning,
    /// star i is a square of side Height at x = i × (Padding + Height); if Height came to 40 and
    /// Padding to 15, the third star starts at 110.
    /// </summary>
    private MBSizeF PositionViews(MBSizeF size, bool position)
    {
      for (int i = 0; i < stars.Length; ++i)
      {
        if (position)
        {
          stars[i].SetFrame(new MBRectangleF(i * (Padding + size.Height), 0, size.Height, size.Height), false);
        }
      }

      return size;
    }

    private void InitializeTheme()
    {
      stars = new MBButton[5];

      for (int i = 0; i < stars.Length; ++i)
      {
        stars[i] = new MBButton(MBButtonStyle.None)
        {
          BackgroundColor = Colors.Transparent,
          BackgroundPressColor = Colors.Transparent,
          BorderThickness = MBThickness.Empty,
          Image = new MBImage("Images/review_star"),
          ImageColor = Colors.Theme,
          ImagePressColor = Colors.ThemeDark
        };

        stars[i].Clicked += OnStarClicked;
      }

      AddSubviews(stars);
    }

    private void OnStarClicked(object sender, EventArgs e)
    {
      var star = (MBButton)sender;
      // The star's index in the array gives the rating, so the leftmost star sets 1 and the
      // rightmost sets 5.
      var starIndex = Array.IndexOf(stars, star);

      rating = starIndex + 1;
      // UpdateStars raises RatingChanged, once per tap.
      UpdateStars();
    }

    private void UpdateStars()
    {
      // A rating of 0 gives pivot -1, which skips the first loop and leaves every star outlined; a
      // rating of 3 fills stars 0 to 2 and outlines 3 and 4.
      int pivot = rating - 1;

      for (int i = 0; i <= pivot; ++i)
      {
        stars[i].Image = new MBImage("Images/review_star_filled");
      }

      for (int i = pivot + 1; i < stars.Length; ++i)
      {
        stars[i].Image = new MBImage("Images/review_star");
      }

      if (RatingChanged != null)
        RatingChanged(this, EventArgs.Empty);
    }
  }
}
