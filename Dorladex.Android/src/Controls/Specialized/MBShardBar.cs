/*
 * Lays out a horizontal bar made of a graph strip above a balance row, both created once at
 * construction, and draws a thin border line along its bottom edge. Its public properties and
 * methods forward straight to those two children, so the bar holds no data of its own. Its height
 * comes from the children's height constants, and layout stacks the children at fixed vertical
 * offsets inside a horizontal padding.
 */
using System;
using System.Collections.Generic;

namespace Dorladex.Controls.Specialized
{
   internal class MBShardBar : MBView
   {
      private static readonly float BarHeight = MBShardBarGraph.HeightGraph + MBShardBarBalance.HeightBalance + MBMetrics.Scale(15);
      private static readonly float BorderHeight = MBMetrics.Scale(0.5f);
      private static readonly float PaddingWidth = MBMetrics.Scale(10);
      private static readonly float Spacing = MBMetrics.Scale(5);

      private MBShardBarGraph graph;
      private MBShardBarBalance balance;
      
      public MBShardBar() 
      {
         this.InitializeTheme();
      }
      
      public MBShardBar(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) { }

      public bool BalanceTruncateAmounts
      {
         get { return this.balance.TruncateAmounts; }
         set { this.balance.TruncateAmounts = value; }
      }
      
      public decimal BalanceAmountLeft
      {
         get { return this.balance.AmountLeft; }
         set { this.balance.AmountLeft = value; }
      }

      public decimal BalanceAmountCenter
      {
         get { return this.balance.AmountCenter; }
         set { this.balance.AmountCenter = value; }
      }

      public decimal BalanceAmountRight
      {
         get { return this.balance.AmountRight; }
         set { this.balance.AmountRight = value; }
      }

      public string BalanceTextLeft
      {
         get { return this.balance.TextLeft; }
         set { this.balance.TextLeft = value; }
      }

      public string BalanceTextCenter
      {
         get { return this.balance.TextCenter; }
         set { this.balance.TextCenter = value; }
      }

      public string BalanceTextRight
      {
         get { return this.balance.TextRight; }
         set { this.balance.TextRight = value; }
      }

      public decimal Used
      {
         get { return this.graph.Used; }
         set { this.graph.Used = value; }
      }

      public decimal Total
      {
         get { return this.graph.Total; }
         set { this.graph.Total = value; }
      }

      public bool ContainsGraphItem(string id)
      {
         return this.graph.ContainsItem(id);
      }

      public void MoveGraphItem(string id, int index)
      {
         this.graph.MoveItem(id, index);
      }

      public void SetSelectedGraphItem(string id)
      {
         this.graph.SetSelectedItem(id);
      }

      public void SetSelectedGraphItemHighlighted(bool highlighted)
      {
         this.graph.SetSelectedItemHighlighted(highlighted);
      }
         
      public void SetGraphItems(List<MBShardBarGraph.MBShardBarGraphItem> items)
      {
         this.graph.SetItems(items);
      }

      public void SetGraphItemDetails(string id, decimal amount, MBColor color)
      {
         this.graph.SetItemDetails(id, amount, color);
      }

      /// <summary>
      /// The children are created in InitializeTheme, which only the parameterless constructor
      /// runs, so each is null-checked before its redraw is requested.
      /// </summary>
      protected override void OnInvalidate()
      {
         if (this.balance != null)
         {
            this.balance.SetNeedsDisplay();
         }
         if (this.graph != null)
         {
            this.graph.SetNeedsDisplay();
         }
         base.OnInvalidate();
      }
      
      protected override MBSizeF OnMeasure(MBSizeF size)
      {
         // Fixed height: the two children's nominal heights plus 42 scaled units of spacing, at
         // whatever width is offered.
         return new MBSizeF(size.Width, MBShardBarGraph.HeightGraph + MBShardBarBalance.HeightBalance + MBMetrics.Scale(42));
      }

      protected override void OnLayout(bool changed)
      {
         var frame = this.GetRelativeFrame();
         // Only the width is narrowed, by the padding on both sides; each child is measured
         // against that width and the full frame height.
         frame.Width -= MBShardBar.PaddingWidth * 2;
         
         var measureGraph = this.graph.Measure(frame.Size);
         this.graph.SetFrame(new MBRectangleF(MBShardBar.PaddingWidth, MBMetrics.Scale(13), measureGraph.Width, measureGraph.Height), false);

         var measureBalance = this.balance.Measure(frame.Size);
         // The balance row's top is the graph's measured height plus 5 and 27 scaled units. With
         // the graph at y 13 and height G, that leaves a gap of 19 between them, and when both
         // children measure to their nominal heights the row ends 10 above the bottom of the
         // height from OnMeasure.
         this.balance.SetFrame(new MBRectangleF(MBShardBar.PaddingWidth, measureGraph.Height + MBShardBar.Spacing + MBMetrics.Scale(27), measureBalance.Width, measureBalance.Height), false);
      }

      protected override void OnDraw(MBCanvas canvas)
      {
         var rect = this.GetRelativeFrame();
         // A strip 0.5 scaled units tall along the bottom edge, drawn over the background colour
         // set in InitializeTheme.
         var borderRect = new MBRectangleF(0, rect.Height - MBShardBar.BorderHeight, rect.Width, MBShardBar.BorderHeight);
         canvas.SetFillColor(Colors.ShardBarBorder);
         canvas.FillRect(borderRect);
      }
         
      private void InitializeTheme()
      {
         this.SetBackground(Colors.AppBackground);
         this.SetDrawingEnabled(true);
         
         // Both children are created once and kept for the bar's lifetime; every pass-through
         // member uses them without a null check.
         this.graph = new MBShardBarGraph();
         this.AddSubview(this.graph);

         this.balance = new MBShardBarBalance();
         this.AddSubview(this.balance);
      }
      
   }
}
