using System;
using Dorladex.Models;

namespace Dorladex.Controls.Specialized
{
  //########################################################################################################################
  internal class MBBillShardTimeline : MBView
  {
    //fields
    private static readonly float BorderHeight = 1;
    private static readonly float BalanceSpacingHorizontal = MBMetrics.Scale(18);
    private static readonly float BalanceSpacingVertical = MBMetrics.Scale(10);

    private MBDateBarView bar;
    private MBBillShardTimelineBalance balance;



    //.ctor
    public MBBillShardTimeline()
    {
      InitializeTheme();
    }

#if __ANDROID__
    public MBBillShardTimeline(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
      : base(ptr, ownership)
    {
    }
#endif

    
    //properties
    public decimal? RemainingExpenses
    {
      get { return balance.Amount; }
      set { balance.Amount = value; }
    }

    public int? RemainingExpenseCount
    {
      get { return balance.Count; }
      set { balance.Count = value; }
    }



    //methods
    public void AddDateBar(MBDateBarView bar)
    {
      this.bar = bar;
      AddSubview(bar);
    }

    protected override void OnDraw(MBCanvas canvas)
    {
      MBRectangleF rect = GetRelativeFrame();

      canvas.SetFillColor(Colors.ShardBarBorder);
      canvas.FillRect(new MBRectangleF(0, rect.Height - BorderHeight, rect.Width, BorderHeight));
    }

    protected override MBSizeF OnMeasure(MBSizeF size)
    {
      MBSizeF sizeBar = bar.Measure(size);
      MBSizeF sizeBalance = balance.Measure(size);

      return new MBSizeF(size.Width, sizeBar.Height + sizeBalance.Height + BalanceSpacingVertical * 2f);
    }

    protected override void OnLayout(bool changed)
    {
      MBRectangleF rect = GetRelativeFrame();

      //dateBar
      MBSizeF sizeBar = bar.Measure(rect.Size);
      bar.SetFrame(new MBRectangleF(0, 0, sizeBar.Width, sizeBar.Height), false);

      //balance
      MBSizeF sizeBalance = balance.Measure(rect.Size);
      balance.SetFrame(new MBRectangleF(BalanceSpacingHorizontal, sizeBar.Height + BalanceSpacingVertical, sizeBalance.Width - BalanceSpacingHorizontal * 2f, sizeBalance.Height), false);
    }

    
    private void InitializeTheme()
    {
      SetDrawingEnabled(true);
      
      balance = new MBBillShardTimelineBalance();
      AddSubview(balance);
    }
  }
}
