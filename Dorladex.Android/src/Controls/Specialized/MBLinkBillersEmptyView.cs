/*
 * Draws three placeholder biller rows as a background and places one content view over them.
 * AddContent supplies that view; until it is called, measuring returns the offered size and layout
 * does nothing. Both measure and layout give the content the full available width and its own
 * measured height. OnDraw paints the placeholders before base drawing, so subviews appear on top.
 */
using System;

namespace Dorladex.Controls.Specialized
{
  class MBLinkBillersEmptyView : MBView
  {
    MBView content;

    protected static readonly float CornerRadius = MBMetrics.Scale (5);
    protected static readonly float RowHeight = MBMetrics.Scale (65);
    protected static readonly float PaddingX = MBMetrics.Scale (12);
    protected static readonly float PaddingItems = MBMetrics.Scale (10);

    public MBLinkBillersEmptyView ()
    {
      // Drawing must be enabled for OnDraw to paint the placeholder rows.
      this.SetDrawingEnabled (true);
      this.SetSoftwareLayerIfNeeded ();
    }

    /// <summary>
    /// Constructor used when the Android runtime wraps an existing Java object; it performs no
    /// drawing setup.
    /// </summary>
    public MBLinkBillersEmptyView (IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
      : base (ptr, ownership)
    {
    }

    public void AddContent (MBView content)
    {
      this.content = content;
      AddSubview (this.content);
      // Requests layout so the new content receives a frame.
      this.SetNeedsLayout ();
    }

    protected override MBSizeF OnMeasure (MBSizeF size)
    {
      if (this.content != null) {
        var result = this.content.Measure (size);
        // The width is forced to the offered width so the view spans its container; only the
        // height comes from the content.
        result.Width = size.Width;
        return result;
      }

      return size;
    }

    protected override void OnLayout (bool changed)
    {
      if (this.content == null) {
        return;
      }

      var rect = this.GetRelativeFrame ();
      var size = rect.Size;
      var contentSize = this.content.Measure (size);
      // The content is pinned to the top-left at full width and its measured height.
      this.content.SetFrame (new MBRectangleF (0, 0, size.Width, contentSize.Height), false);
    }

    protected override void OnDraw (MBCanvas canvas)
    {
      var rect = this.GetRelativeFrame ();
      DrawBackground (rect, canvas);
      base.OnDraw (canvas);
    }

    void DrawBackground (MBRectangleF rect, MBCanvas canvas)
    {
      for (var i = 0; i < 3; i++) {
        canvas.SaveState ();
        var x = PaddingX;
        // Centres the 32-unit logo in a 65-unit row: for i = 1, y = 65 + (32.5 − 16) = 81.5 scaled
        // units.
        var y = RowHeight * i + (RowHeight / 2 - MBMetrics.Scale (16));
        var logoRect = new MBRectangleF (x, y, MBMetrics.Scale (55), MBMetrics.Scale (32));
        var nameRect = new MBRectangleF (logoRect.Right + PaddingItems, logoRect.Y, MBMetrics.Scale (100), MBMetrics.Scale (15));
        var typeRect = new MBRectangleF (logoRect.Right + PaddingItems, nameRect.Bottom + (PaddingItems / 2), MBMetrics.Scale (200), MBMetrics.Scale (12));
        // The chevron circle sits 26 units from the right edge and 5 units above the logo's top.
        var chevronRect = new MBRectangleF (rect.Width - MBMetrics.Scale (26), y - MBMetrics.Scale (5), MBMetrics.Scale (16), MBMetrics.Scale (16));

        var logoPath = canvas.CreateRoundedPath (logoRect, CornerRadius, MBCorners.All, false);
        var namePath = canvas.CreateRoundedPath (nameRect, CornerRadius, MBCorners.All, false);
        var typePath = canvas.CreateRoundedPath (typeRect, CornerRadius, MBCorners.All, false);

        canvas.SetFillColor (Colors.LinkBillersEmptyViewObjectBackground);
        canvas.AddPath (logoPath);
        canvas.FillPath ();
        canvas.AddPath (namePath);
        canvas.FillPath ();
        canvas.AddPath (typePath);
        canvas.FillPath ();
        canvas.FillEllipseInRect (chevronRect);

        // Separators go only between rows, after rows 0 and 1 at y = 65 and 130, starting from the
        // name column.
        if (i < 2) {
          // Add a separator.
          canvas.SetStrokeColor (Colors.LinkBillersEmptyViewObjectBackground);
          canvas.SetStrokeWidth (1);
          canvas.DrawStroke (new MBPointF (nameRect.X, RowHeight * (i + 1)),
                             new MBPointF (rect.Width, RowHeight * (i + 1)));
        }

        // Save and restore confine each row's fill and stroke settings to that row.
        canvas.RestoreState ();
      }
    }
  }
}
