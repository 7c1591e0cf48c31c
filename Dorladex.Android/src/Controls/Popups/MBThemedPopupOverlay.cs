/*
 * Draws a modal card over the page: a coloured header holding an optional image, an optional
 * word-wrapped title and a close button, above a white body that hosts the overlay's other child
 * views, with a drop shadow and a small downward arrow under the header. Property setters only
 * store state and request layout or redraw. OnLayout then sizes the card from the frame, measures
 * the header parts and the children, and caches the image, title, header and body rectangles in
 * fields. OnDraw reads only those cached rectangles, so what is drawn follows the last layout
 * pass. The overlay disposes the close button and the current image when it is disposed.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Dorladex.Controls.Popups
{
   internal class MBThemedPopupOverlay : MBPageOverlay
   {
      /// <summary>
      /// Half the width and the full height of the triangle drawn under the header; DrawHeader
      /// makes it twice as wide as it is tall, so its apex falls in the middle of its base.
      /// </summary>
      protected static readonly float HeaderArrow = MBMetrics.Scale(7);
      protected static readonly float HeaderImageTitleSpacing = MBMetrics.Scale(5);
      protected static readonly float HeaderPadding = MBMetrics.Scale(30);
      protected static readonly float HeaderThinPadding = MBMetrics.Scale(15);
      /// <summary>
      /// Margins are kept on both sides, so OnLayout doubles them; the wide variant pairs the
      /// smaller margin with the larger maximum width.
      /// </summary>
      protected static readonly float MinimumMargin = MBMetrics.Scale(30);
      protected static readonly float MinimumWideMargin = MBMetrics.Scale(15);
      protected static readonly float MaximumWidth = MBMetrics.Scale(300);
      protected static readonly float MaximumWideWidth = MBMetrics.Scale(360);
      /// <summary>
      /// Not passed through MBMetrics.Scale, unlike the other metrics; used for every rounded
      /// outline, including the shadow.
      /// </summary>
      protected static readonly float CornerRadius = 5;
            
      private bool isCloseVisible = false;
      private MBTextButton close;
            
      private MBImage image;
      private bool isImageVisible = false;

      private bool isWide = false;

      private bool isThinHeader = false;
      private string title;

      private MBColor headerBackgroundColor;

      /// <summary>
      /// Layout results shared with the Draw methods; they hold whatever the last OnLayout
      /// computed, in the same coordinates as GetRelativeFrame.
      /// </summary>
      private MBRectangleF rectImage;
      private MBRectangleF rectTitle;
      private MBRectangleF rectContainer;
      private MBRectangleF rectHeader;
      
      /// <summary>
      /// Only this constructor runs InitializeTheme, which creates the close button and sets the
      /// default header colour.
      /// </summary>
      public MBThemedPopupOverlay() 
      {
         this.InitializeTheme();
      }
      
      public MBThemedPopupOverlay(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) { }
      
      /// <summary>
      /// Handlers are attached straight to the close button's Clicked event, so they run when the
      /// button is tapped and receive whatever sender the button passes.
      /// </summary>
      public event EventHandler Closed
      {
         add { this.close.Clicked += value; }
         remove { this.close.Clicked -= value; }
      }

      public bool IsCloseVisible
      {
         get { return this.isCloseVisible; }
         set
         {
            if (this.isCloseVisible != value)
            {
               this.isCloseVisible = value;
               // A hidden button stays among the children, and OnLayout still measures and frames
               // it.
               this.close.SetVisibility(value);
               this.SetNeedsLayout();
               this.SetNeedsDisplay();
            }
         }
      }

      public MBImage Image
      {
         get { return this.image; }
         set
         {
            // The previous image is disposed on replacement, so the overlay takes ownership of any
            // image assigned here and a caller must not keep using the old one.
            if (!MBImage.Equals(this.image, value))
            {
               if (this.image != null)
               {
                  this.image.Dispose();
               }
               this.image = value;
               this.SetNeedsLayout();
               this.SetNeedsDisplay();
            }
         }
      }
      
      public bool IsImageVisible
      {
         get { return this.isImageVisible; }
         set
         {
            if (this.isImageVisible != value)
            {
               this.isImageVisible = value;
               this.SetNeedsLayout();
               this.SetNeedsDisplay();
            }
         }
      }
      
      public bool IsWide
      {
         get { return this.isWide; }
         set
         {
            if (this.isWide != value)
            {
               this.isWide = value;
               this.SetNeedsLayout();
               this.SetNeedsDisplay();
            }
         }
      }
      
      public bool IsThinHeader
      {
         get { return this.isThinHeader; }
         set
         {
            if (this.isThinHeader != value)
            {
               this.isThinHeader = value;
               this.SetNeedsLayout();
               this.SetNeedsDisplay();
            }
         }
      }
      
      public string Title
      {
         get { return this.title; }
         set
         {
            if (this.title != value)
            {
               this.title = value;
               this.SetNeedsLayout();
               this.SetNeedsDisplay();
            }
         }
      }
      
      public MBColor HeaderBackgroundColor
      {
         get { return this.headerBackgroundColor; }
         set
         {
            // Colour does not affect geometry, so only a redraw is requested, unlike the other
            // setters.
            if (!MBColor.Equals(this.headerBackgroundColor, value))
            {
               this.headerBackgroundColor = value;
               this.SetNeedsDisplay();
            }
         }
      }
            
      /// <summary>
      /// Takes whatever size is offered; the card itself is sized and placed inside it during
      /// OnLayout.
      /// </summary>
      protected override MBSizeF OnMeasure(MBSizeF size)
      {
         return size;
      }

      protected override void OnLayout(bool changed)
      {
         var relativeFrame = this.GetRelativeFrame();
         var margin = this.isWide ? MBThemedPopupOverlay.MinimumWideMargin : MBThemedPopupOverlay.MinimumMargin;
         margin *= 2;
         
         // This first height is only an upper bound that limits how tall the children may measure;
         // the card height is replaced once its content is known.
         var height = relativeFrame.Height - margin;
         var width = this.isWide ? MBThemedPopupOverlay.MaximumWideWidth : MBThemedPopupOverlay.MaximumWidth;
         
         // Example with the scaled values 30 and 300: on a 320-wide frame the margin is 60, 300 +
         // 60 exceeds 320, so the card narrows to 260; on a 400-wide frame it keeps 300.
         if (width + margin > relativeFrame.Width)
         {
            width = relativeFrame.Width - margin;
         }
         
         var container = new MBRectangleF(relativeFrame.Width.Center(width), relativeFrame.Height.Center(height), width, height);
                  
         var measureImage = MBSizeF.Empty;
         var measureTitle = MBTextSizeF.Empty;
         // Header height starts as padding above and below; a visible image adds its intrinsic
         // height plus the spacing, and a non-empty title adds its wrapped height.
         var padding = this.isThinHeader ? MBThemedPopupOverlay.HeaderThinPadding : MBThemedPopupOverlay.HeaderPadding;
         height = padding * 2;
         if (this.isImageVisible && this.image != null)
         {
            measureImage = this.image.IntrinsicSize;
            height += measureImage.Height;
            height += MBThemedPopupOverlay.HeaderImageTitleSpacing;
         }
         if (!string.IsNullOrEmpty(this.title))
         {
            // The title wraps within the card width less the full header padding on both sides,
            // even when the thin header padding is in effect.
            measureTitle = this.MeasureText(this.title, Fonts.FontMediumLargeNarrowBold, container.Width - MBThemedPopupOverlay.HeaderPadding * 2, MBTextFlow.WordWrap);
            height += measureTitle.Height;
         }
         
         var measureChildren = new List<MBSizeF>();
         var childrenHeight = 0f;
         if (this.ChildCount > 0)
         {
            for (int index = 0, count = this.ChildCount; index < count; index++)
            {
               // First pass: every child, the close button included, is measured at the card width
               // against the height left after the header, to find the tallest one.
               var measure = this.GetChildAt(index).Measure(new MBSizeF(container.Width, container.Height - height), MBMeasureMode.Exactly, MBMeasureMode.Minimal);
               measureChildren.Add(measure);
            }
            // The body is as tall as the tallest child; Max is reached only when there is at least
            // one child, since it throws on an empty sequence.
            childrenHeight = measureChildren.Max(child => child.Height);
            height += childrenHeight;
            for (int index = 0, count = this.ChildCount; index < count; index++)
            {
               var child = this.GetChildAt(index);
               // Second pass re-measures each child with that common height as an upper limit;
               // these results replace the first-pass sizes and set each child's final height.
               measureChildren[index] = child.Measure(new MBSizeF(container.Width, childrenHeight), MBMeasureMode.Exactly, MBMeasureMode.AtMost);
            }
         }
         
         // The card now takes the height of header plus body and is repositioned vertically for
         // that height.
         container.Height = height;
         container.Y = relativeFrame.Height.Center(height);
         
         var offsetY = container.Y + padding;
                  
         // The image rectangle is built even when no image is shown; its size is then zero and
         // offsetY does not advance, so the title starts at the top padding line.
         this.rectImage = new MBRectangleF(relativeFrame.Width.Center(measureImage.Width), offsetY, measureImage.Width, measureImage.Height);
         if (measureImage.Height > 0)
         {
            offsetY += measureImage.Height;
            offsetY += MBThemedPopupOverlay.HeaderImageTitleSpacing;
         }
         
         // An empty title leaves measureTitle empty, so the header ends right after the image, or
         // the top padding, plus the bottom padding.
         this.rectTitle = new MBRectangleF(relativeFrame.Width.Center(measureTitle.Width), offsetY, measureTitle.Width, measureTitle.Height);
         offsetY += measureTitle.Height;
         offsetY += padding;

         // The header runs from the card top to the end of its bottom padding; the body takes the
         // rest, which equals childrenHeight because the card height was summed from the same
         // terms.
         this.rectHeader = new MBRectangleF(container.X, container.Y, container.Width, offsetY - container.Y);
         this.rectContainer = new MBRectangleF(container.X, this.rectHeader.Bottom, container.Width, container.Bottom - this.rectHeader.Bottom);

         var measureClose = this.close.Measure(relativeFrame.Size);
         // The close button sits at its own measured size in the header's top-right corner, 5
         // scaled units below the header's top edge.
         this.close.SetFrame(new MBRectangleF(this.rectHeader.Right - measureClose.Width, this.rectHeader.Y + MBMetrics.Scale(5), measureClose.Width, measureClose.Height), false);

         if (this.ChildCount > 0)
         {
            for (int index = 0, count = this.ChildCount; index < count; index++)
            {
               var child = this.GetChildAt(index);
               // The close button is already framed in the header, so it is skipped; every other
               // child gets the full card width and is placed vertically within the body band
               // using its second-pass height.
               if (child != this.close)
               {
                  var measure = measureChildren[index];
                  child.SetFrame(new MBRectangleF(container.X, offsetY + childrenHeight.Center(measure.Height), container.Width, measure.Height), false);
               }
            }
         }

         this.SetNeedsDisplay();
      }

      protected override void OnDraw(MBCanvas canvas)
      {
         // After the base drawing, parts are painted back to front: shadow, white body, header
         // with its arrow, then image and title over the header.
         base.OnDraw(canvas);

         var rect = this.GetRelativeFrame();
         this.DrawShadow(rect, canvas);
         this.DrawContainer(rect, canvas);
         this.DrawHeader(rect, canvas);
         this.DrawImage(rect, canvas);
         this.DrawTitle(rect, canvas);
      }

      protected override void OnDisposed()
      {
         // Each field is nulled after disposal, so a repeated call finds nothing left to dispose.
         if (this.close != null)
         {
            this.close.Dispose();
            this.close = null;
         }
         if (this.image != null)
         {
            this.image.Dispose();
            this.image = null;
         }
         base.OnDisposed();
      }
            
      private void DrawShadow(MBRectangleF rect, MBCanvas canvas)
      {
         // The shadow shape covers header and body together, adjusted by one unit of thickness on
         // each side, with all four corners rounded.
         var shadow = MBRectangleF.Union(this.rectHeader, this.rectContainer); 
         shadow = shadow.Adjust(new MBThickness(1, 1, 1, 1));
         
         var shadowPath = canvas.CreateRoundedPath(shadow, MBThemedPopupOverlay.CornerRadius, MBCorners.All, true);
         // Saving and restoring the canvas state keeps the shadow setting and the black fill from
         // carrying over into the body and header fills that follow.
         canvas.SaveState();
         canvas.AddShadow(new MBPointF(MBMetrics.Scale(0), MBMetrics.Scale(10)), MBMetrics.Scale(18));
         canvas.SetFillColor(Colors.Black);
         canvas.AddPath(shadowPath);
         canvas.FillPath();
         canvas.RestoreState();
      }

      private void DrawContainer(MBRectangleF rect, MBCanvas canvas)
      {
         // Only the bottom corners are rounded; the top edge meets the header, which rounds the
         // top corners.
         var containerPath = canvas.CreateRoundedPath(this.rectContainer, MBThemedPopupOverlay.CornerRadius, MBCorners.Bottom, true);
         canvas.SetFillColor(Colors.White);
         canvas.AddPath(containerPath);
         canvas.FillPath();
      }

      private void DrawHeader(MBRectangleF rect, MBCanvas canvas)
      {
         var headerPath = canvas.CreateRoundedPath(this.rectHeader, MBThemedPopupOverlay.CornerRadius, MBCorners.Top, true);
         canvas.SetFillColor(this.headerBackgroundColor);
         canvas.AddPath(headerPath);
         canvas.FillPath();

         var width = MBThemedPopupOverlay.HeaderArrow * 2;
         var height = MBThemedPopupOverlay.HeaderArrow;
         // The triangle hangs below the header's bottom edge: its base runs from x to x +
         // 2·HeaderArrow and its apex sits at x + HeaderArrow, HeaderArrow deep. With HeaderArrow
         // at 7, the base is 14 wide and the apex 7 below the header. It is filled with the header
         // colour still set on the canvas, so it joins the header over the white body.
         var x = this.rectHeader.X + this.rectHeader.Width.Center(width);
         var y = this.rectHeader.Bottom;

         var arrow = new MBPath();
         arrow.OpenPath(x, y);
         arrow.AddLineTo(x + width, y);
         arrow.AddLineTo(x + height, y + height);
         arrow.AddLineTo(x, y);
         arrow.ClosePath();

         canvas.AddPath(arrow);
         canvas.FillPath();
      }

      private void DrawImage(MBRectangleF rect, MBCanvas canvas)
      {
         if (this.isImageVisible && this.image != null)
         {
            // The image receives its bounds on every draw, from the rectangle of the last layout.
            this.image.SetBounds(this.rectImage);
            this.image.Draw(canvas);
         }
      }

      private void DrawTitle(MBRectangleF rect, MBCanvas canvas)
      {
         if (!string.IsNullOrEmpty(this.title))
         {
            // Drawn in white text, centred and word-wrapped, in the rectangle measured with the
            // same font and flow in OnLayout.
            this.DrawText(canvas, this.title, Fonts.FontMediumLargeNarrowBold, Colors.WhiteText, this.rectTitle, MBTextAlignment.Center, MBTextFlow.WordWrap);
         }
      }
      
      private void InitializeTheme()
      {
         this.SetDrawingEnabled(true);
         this.headerBackgroundColor = Colors.Theme;
         
         // The close button is added as a subview, so ChildCount counts it alongside the content
         // views hosted in the body.
         this.close = new MBTextButton()
         {
            Font = Fonts.FontNormal, 
            Image = new MBImage("Images/close"), 
            ImageColor = Colors.White, 
            ImagePressColor = Colors.ThemeLight
         };
         // Set on the field directly rather than through IsCloseVisible, so SetVisibility is not
         // called here.
         this.isCloseVisible = true;
         this.AddSubview(this.close);
     }
   }
}
