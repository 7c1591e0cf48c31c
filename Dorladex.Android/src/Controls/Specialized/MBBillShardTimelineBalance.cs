using System;
using Dorladex.Models;

namespace Dorladex.Controls.Specialized
{
  //########################################################################################################################
  internal class MBBillShardTimelineBalance : MBView
  {
    //fields
    public static readonly float HeightBalance = MBMetrics.Scale(15);
    private decimal? amount;
    private int? count;
    private MBRectangleF rectLeftLabel;
    private MBRectangleF rectLeftCount;
    private MBRectangleF rectRightLabel;
    private MBRectangleF rectRightAmount;


    //.ctor
    public MBBillShardTimelineBalance()
    {
      InitializeTheme();
    }

#if __ANDROID__
    public MBBillShardTimelineBalance(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
      : base(ptr, ownership)
    {
    }
#endif
    
    
    //properties
    public int? Count
    {
      get { return count; }
      set
      {
        if (count != value)
        {
          count = value;
          PositionViews();
          SetNeedsDisplay();
        }
      }
    }

    public decimal? Amount
    {
      get { return amount; }
      set
      {
        if (amount != value)
        {
          amount = value;
          PositionViews();
          SetNeedsDisplay();
        }
      }
    }
    


    //methods
    protected override MBSizeF OnMeasure(MBSizeF size)
    {
      return new MBSizeF(size.Width, MBShardBarBalance.HeightBalance);
    }

    protected override void OnLayout(bool changed)
    {
      PositionViews();
    }

    protected override void OnDraw(MBCanvas canvas)
    {
      MBRectangleF rect = GetRelativeFrame();
      DrawLeft(rect, canvas);
      DrawRight(rect, canvas);
      
      base.OnDraw(canvas);
    }



    private void PositionViews()
    {
      MBRectangleF rect = GetRelativeFrame();

      //left
      string countText = (count.HasValue ? count.Value.ToString() : "-");
      MBTextSizeF sizeLeftCount = MeasureText(countText, Fonts.FontExtraExtraSmallBold);
      MBTextSizeF sizeLeftLabel = MeasureText("Remaining Bills:", Fonts.FontExtraExtraSmall);

      rectLeftLabel = new MBRectangleF(MBPointF.Empty, sizeLeftLabel);
      rectLeftCount = new MBRectangleF(sizeLeftLabel.Width + MBMetrics.Scale(3), 0, sizeLeftCount.Width, sizeLeftCount.Height);

      //right
      string amountText = (amount.HasValue ? amount.Value.ToCurrencyUsdTruncated(100000m, false) : "-");
      MBTextSizeF sizeRightAmount = MeasureText(amountText, Fonts.FontExtraExtraSmallBold);

      MBTextSizeF sizeRightLabel = MeasureText("Amount:", Fonts.FontExtraExtraSmall);

      float x = rect.Width - sizeRightAmount.Width - sizeRightLabel.Width - MBMetrics.Scale(3);
      rectRightLabel = new MBRectangleF(x, 0, sizeRightLabel.Width, sizeRightLabel.Height);
      rectRightAmount = new MBRectangleF(x + sizeRightLabel.Width + MBMetrics.Scale(3), 0, sizeRightAmount.Width, sizeRightAmount.Height);
    }

    private void DrawLeft(MBRectangleF rect, MBCanvas canvas)
    {
      //draw string for left side
      string countText = (count.HasValue ? count.Value.ToString() : "-");
      DrawText(canvas, "Remaining Bills:", Fonts.FontExtraExtraSmall, Colors.ShardBalanceText, rectLeftLabel);
      DrawText(canvas, countText, Fonts.FontExtraExtraSmallBold, Colors.ShardBalanceText, rectLeftCount);
    }

    private void DrawRight(MBRectangleF rect, MBCanvas canvas)
    {
      //draw string for right side
      string amountText = (amount.HasValue ? amount.Value.ToCurrencyUsdTruncated(100000m, false) : "-");
      DrawText(canvas, "Amount:", Fonts.FontExtraExtraSmall, Colors.ShardBalanceText, rectRightLabel);
      DrawText(canvas, amountText, Fonts.FontExtraExtraSmallBold, Colors.ShardBalanceText, rectRightAmount);
    }
    
    
    private void InitializeTheme()
    {
      this.SetBackground(Colors.AppBackground);

      SetDrawingEnabled(true);
    }
  }
}
