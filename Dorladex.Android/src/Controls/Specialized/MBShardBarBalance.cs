/*
 * Draws one row of up to three label and amount pairs: one at the left edge, one in the middle and
 * one ending at the right edge, each drawn only when its label text is non-empty. Every setter
 * recomputes the cached label and amount rectangles at once through PositionViews, and OnLayout
 * does the same, so the rectangles follow both the data and the current frame. Positioning and
 * drawing both format amounts through GetAmount, so the measured and drawn strings agree. Only the
 * right-hand pair changes colour with its amount.
 */
using System;
using Dorladex.Models;

namespace Dorladex.Controls.Specialized
{
   internal class MBShardBarBalance : MBView
   {
      /// <summary>
      /// Row height returned by OnMeasure, and also summed into the enclosing bar's height.
      /// </summary>
      public static readonly float HeightBalance = MBMetrics.Scale(15);

      private decimal amountLeft = decimal.Zero;
      private decimal amountCenter = decimal.Zero;
      private decimal amountRight = decimal.Zero;

      private string textLeft;
      private string textCenter;
      private string textRight;
            
      /// <summary>
      /// Each pair's rectangles keep the values of the last PositionViews call that had text for
      /// it; when the text becomes empty they are left as they were, and the draw method skips that
      /// pair.
      /// </summary>
      private MBRectangleF rectLeftLabel;
      private MBRectangleF rectLeftAmount;
      private MBRectangleF rectCenterLabel;
      private MBRectangleF rectCenterAmount;
      private MBRectangleF rectRightLabel;
      private MBRectangleF rectRightAmount;

      /// <summary>
      /// Selects the truncated rather than the short currency format; InitializeTheme turns it on.
      /// </summary>
      private bool isTruncated;
      
      public MBShardBarBalance() 
      {
         this.InitializeTheme();
      }

      public MBShardBarBalance(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) { }

      public bool TruncateAmounts
      {
         get { return this.isTruncated; }
         set
         {
            if (this.isTruncated != value)
            {
               this.isTruncated = value;
               // The format changes the width of every amount string, so positions are recomputed
               // before the redraw.
               this.PositionViews();
               this.SetNeedsDisplay();
            }
         }
      }
      
      /// <summary>
      /// A new amount changes the formatted string's width, so the pair is re-measured straight
      /// away rather than at the next layout.
      /// </summary>
      public decimal AmountLeft
      {
         get { return this.amountLeft; }
         set
         {
            if (this.amountLeft != value)
            {
               this.amountLeft = value;
               this.PositionViews();
               this.SetNeedsDisplay();
            }
         }
      }

      public decimal AmountCenter
      {
         get { return this.amountCenter; }
         set
         {
            if (this.amountCenter != value)
            {
               this.amountCenter = value;
               this.PositionViews();
               this.SetNeedsDisplay();
            }
         }
      }
      
      public decimal AmountRight
      {
         get { return this.amountRight; }
         set
         {
            if (this.amountRight != value)
            {
               this.amountRight = value;
               this.PositionViews();
               this.SetNeedsDisplay();
            }
         }
      }

      /// <summary>
      /// An empty or null label hides the whole pair, amount included.
      /// </summary>
      public string TextLeft
      {
         get { return this.textLeft; }
         set
         {
            if (this.textLeft != value)
            {
               this.textLeft = value;
               this.PositionViews();
               this.SetNeedsDisplay();
            }
         }
      }
      
      public string TextCenter
      {
         get { return this.textCenter; }
         set
         {
            if (this.textCenter != value)
            {
               this.textCenter = value;
               this.PositionViews();
               this.SetNeedsDisplay();
            }
         }
      }
      
      public string TextRight
      {
         get { return this.textRight; }
         set
         {
            if (this.textRight != value)
            {
               this.textRight = value;
               this.PositionViews();
               this.SetNeedsDisplay();
            }
         }
      }

      protected override MBSizeF OnMeasure(MBSizeF size)
      {
         // Fixed height at whatever width is offered; every rectangle is placed at y 0 within it.
         return new MBSizeF(size.Width, MBShardBarBalance.HeightBalance);
      }

      protected override void OnLayout(bool changed)
      {
         // Recomputed here too because the middle and right-hand positions depend on the frame
         // width, which can change without any setter being called.
         this.PositionViews();         
      }

      protected override void OnDraw(MBCanvas canvas)
      {         
         var rect = this.GetRelativeFrame();
         this.DrawLeft(rect, canvas);
         this.DrawCenter(rect, canvas);
         this.DrawRight(rect, canvas);
         base.OnDraw(canvas);
      }

      private void PositionViews()
      {
         var relativeFrame = this.GetRelativeFrame();
         if (!string.IsNullOrEmpty(this.textLeft))
         {
            var amount = this.GetAmount(this.amountLeft);
            var amountMeasure = this.MeasureText(amount, Fonts.FontExtraExtraSmallBold);
            var labelMeasure = this.MeasureText(this.textLeft, Fonts.FontExtraExtraSmall);
            this.rectLeftLabel = new MBRectangleF(MBPointF.Empty, labelMeasure);
            // Left pair: the label starts at the origin and the amount starts 3 scaled units after
            // the label's end.
            this.rectLeftAmount = new MBRectangleF(labelMeasure.Width + MBMetrics.Scale(3), 0, amountMeasure.Width, amountMeasure.Height);
         }
         if (!string.IsNullOrEmpty(this.textCenter))
         {
            var amount = this.GetAmount(this.amountCenter);   
            var amountMeasure = this.MeasureText(amount, Fonts.FontExtraExtraSmallBold);
            var labelMeasure = this.MeasureText(this.textCenter, Fonts.FontExtraExtraSmall);
            var width = labelMeasure.Width + MBMetrics.Scale(3) + amountMeasure.Width;
            // The combined width of label, gap and amount is placed with Center, then split.
            // Example: label 40, gap 3 and amount 50 give 93; the amount starts 43 after the point
            // Center returns.
            var x = relativeFrame.Width.Center(width);
            this.rectCenterAmount = new MBRectangleF(x + labelMeasure.Width + MBMetrics.Scale(3), 0, amountMeasure.Width, amountMeasure.Height);
            this.rectCenterLabel = new MBRectangleF(x, 0, labelMeasure.Width, labelMeasure.Height);
         }
         if (!string.IsNullOrEmpty(this.textRight))
         {
            var amount = this.GetAmount(this.amountRight);   
            var amountMeasure = this.MeasureText(amount, Fonts.FontExtraExtraSmallBold);
            var labelMeasure = this.MeasureText(this.textRight, Fonts.FontExtraExtraSmall);
            // The right pair is measured back from the right edge, so the amount ends flush with
            // it. Example on a 300-wide row with label 40, amount 50 and gap 3: x = 300 − 50 − 40
            // − 3 = 207, the label spans 207 to 247 and the amount 250 to 300.
            var x = relativeFrame.Width - amountMeasure.Width - labelMeasure.Width - MBMetrics.Scale(3);
            this.rectRightLabel = new MBRectangleF(x, 0, labelMeasure.Width, labelMeasure.Height);
            this.rectRightAmount =  new MBRectangleF(x + labelMeasure.Width + MBMetrics.Scale(3), 0, amountMeasure.Width, amountMeasure.Height);
         }
      }
      
      private void DrawLeft(MBRectangleF rect, MBCanvas canvas)
      {
         if (!string.IsNullOrEmpty(this.textLeft))
         {
            var amount = this.GetAmount(this.amountLeft);            
            this.DrawText(canvas, this.textLeft, Fonts.FontExtraExtraSmall, Colors.ShardBalanceText, this.rectLeftLabel);
            this.DrawText(canvas, amount, Fonts.FontExtraExtraSmallBold, Colors.ShardBalanceText, this.rectLeftAmount);
         }
      }

      private void DrawCenter(MBRectangleF rect, MBCanvas canvas)
      {
         if (!string.IsNullOrEmpty(this.textCenter))
         {
            var amount = this.GetAmount(this.amountCenter);
            this.DrawText(canvas, this.textCenter, Fonts.FontExtraExtraSmall, Colors.ShardBalanceText, this.rectCenterLabel);
            this.DrawText(canvas, amount, Fonts.FontExtraExtraSmallBold, Colors.ShardBalanceText, this.rectCenterAmount);
         }
      }

      private void DrawRight(MBRectangleF rect, MBCanvas canvas)
      {
         if (!string.IsNullOrEmpty(this.textRight))
         {
            var amount = this.GetAmount(this.amountRight);
            var textColor = Colors.ShardBalanceText;
            // Below zero uses the negative colour, from zero up to but not including 50 the low
            // colour, and 50 or more the normal colour; for example −0.01 is negative, 0 and 49.99
            // are low, and 50 is normal. Label and amount share the chosen colour.
            if (this.amountRight < decimal.Zero)
            {
               textColor = Colors.ShardBalanceNegativeText;
            }
            else if (this.amountRight < 50)
            {
               textColor = Colors.ShardBalanceLowText;
            }
            this.DrawText(canvas, this.textRight, Fonts.FontExtraExtraSmall, textColor, this.rectRightLabel);
            this.DrawText(canvas, amount, Fonts.FontExtraExtraSmallBold, textColor, this.rectRightAmount);
         }
      }

      private string GetAmount(decimal amount)
      {
         if (this.isTruncated)
         {
            // The arguments 100000 and false go unchanged to ToCurrencyUsdTruncated; when
            // truncation is off, the short format is used instead.
            return amount.ToCurrencyUsdTruncated(100000, false);
         }
         return amount.ToCurrencyUsdShort();
      }

      private void InitializeTheme()
      {
         this.SetBackground(Colors.AppBackground);
         this.SetDrawingEnabled(true);
         // Set on the field directly, so no positioning runs during construction.
         this.isTruncated = true;
      }
      
   }

}
