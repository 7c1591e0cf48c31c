/*
 * Feeds a timeline view with bill data. RemainingExpenses and RemainingExpenseCount pass straight
 * through to the native view, which shows them in its balance strip. BillColors, Bills, Month and
 * Paydays are held here and read by an inner DateBar through bindings created in InitializeTheme.
 * Each XBinding property installs a Binding that targets the matching property of this control, so
 * a bound source drives the value and change notifications flow on to the date bar. The
 * constructor builds the date bar at once because the native view measures and lays out that bar
 * and has none until AddDateBar is called.
 */
using System.Collections.Generic;
using Dorladex.Data;
using Dorladex.ViewModels.Main;

namespace Dorladex.Controls.Specialized
{
  //########################################################################################################################
  internal class BillShardTimeline : Control<MBBillShardTimeline>
  {
    //fields
    private ColorPalette<HomeScreenBillViewModel> billColors;
    /// <summary>
    /// Each Binding field is owned by this control: replacing or clearing it through its property
    /// disposes the previous one.
    /// </summary>
    private Binding billColorsBinding;
    private IEnumerable<HomeScreenBillViewModel> bills;
    private Binding billsBinding;
    private Binding remainingExpensesBinding;
    private Binding remainingExpenseCountBinding;

    /// <summary>
    /// Kept only here; it reaches the date bar through the MonthBinding made in InitializeTheme,
    /// not through the native view.
    /// </summary>
    private System.DateTime month;
    private Binding monthBinding;
    private IEnumerable<HomeScreenBillViewModel> paydays;
    private Binding paydaysBinding;



    //.ctor
    public BillShardTimeline()
      : base(new MBBillShardTimeline())
    {
      // Runs after the base constructor, so View already exists. The native timeline measures its
      // date bar unconditionally, so the bar must be added before the first measure.
      InitializeTheme();
    }
    
    
    //properties
    public decimal? RemainingExpenses
    {
      get { return View.RemainingExpenses; }
      set
      {
        // Compares with the view's current value, so setting the same amount, or null again,
        // raises no notification.
        if (View.RemainingExpenses != value)
        {
          View.RemainingExpenses = value;
          OnPropertyChanged("RemainingExpenses");
        }
      }
    }

    public Binding RemainingExpensesBinding
    {
      get { return remainingExpensesBinding; }
      set
      {
        if (remainingExpensesBinding != value)
        {
          if (remainingExpensesBinding != null)
            remainingExpensesBinding.Dispose();

          // Target and TargetPath are filled in here, overwriting whatever the caller set. This
          // aims the binding at RemainingExpenses of this control before UpdateTarget is first
          // called.
          remainingExpensesBinding = value;
          if (remainingExpensesBinding != null)
          {
            remainingExpensesBinding.Target = this;
            remainingExpensesBinding.TargetPath = "RemainingExpenses";
            remainingExpensesBinding.UpdateTarget();
          }

          // Raised even when the new binding is null, so listeners also learn of a removal.
          OnPropertyChanged("RemainingExpensesBinding");
        }
      }
    }

    public int? RemainingExpenseCount
    {
      get { return View.RemainingExpenseCount; }
      set
      {
        if (View.RemainingExpenseCount != value)
        {
          View.RemainingExpenseCount = value;
          OnPropertyChanged("RemainingExpenseCount");
        }
      }
    }

    public Binding RemainingExpenseCountBinding
    {
      get { return remainingExpenseCountBinding; }
      set
      {
        if (remainingExpenseCountBinding != value)
        {
          if (remainingExpenseCountBinding != null)
            remainingExpenseCountBinding.Dispose();

          remainingExpenseCountBinding = value;
          if (remainingExpenseCountBinding != null)
          {
            remainingExpenseCountBinding.Target = this;
            remainingExpenseCountBinding.TargetPath = "RemainingExpenseCount";
            remainingExpenseCountBinding.UpdateTarget();
          }

          OnPropertyChanged("RemainingExpenseCountBinding");
        }
      }
    }

    public ColorPalette<HomeScreenBillViewModel> BillColors
    {
      get { return billColors; }
      set
      {
        // Uses the != operator of ColorPalette; when it finds the values equal, no notification is
        // raised and the date bar is not refreshed.
        if (billColors != value)
        {
          billColors = value;
          OnPropertyChanged("BillColors");
        }
      }
    }

    public Binding BillColorsBinding
    {
      get { return billColorsBinding; }
      set
      {
        if (billColorsBinding != value)
        {
          if (billColorsBinding != null)
            billColorsBinding.Dispose();

          billColorsBinding = value;
          if (billColorsBinding != null)
          {
            billColorsBinding.Target = this;
            billColorsBinding.TargetPath = "BillColors";
            billColorsBinding.UpdateTarget();
          }

          OnPropertyChanged("BillColorsBinding");
        }
      }
    }

    public IEnumerable<HomeScreenBillViewModel> Bills
    {
      get { return bills; }
      set
      {
        // Compared by reference, so mutating the same collection raises nothing here. The date bar
        // follows such changes itself when the collection implements INotifyCollectionChanged.
        if (bills != value)
        {
          bills = value;
          OnPropertyChanged("Bills");
        }
      }
    }

    public Binding BillsBinding
    {
      get { return billsBinding; }
      set
      {
        if (billsBinding != value)
        {
          if (billsBinding != null)
            billsBinding.Dispose();

          billsBinding = value;
          if (billsBinding != null)
          {
            billsBinding.Target = this;
            billsBinding.TargetPath = "Bills";
            billsBinding.UpdateTarget();
          }

          OnPropertyChanged("BillsBinding");
        }
      }
    }

    public System.DateTime Month
    {
      get { return month; }
      set
      {
        if (month != value)
        {
          month = value;
          OnPropertyChanged("Month");
        }
      }
    }

    public Binding MonthBinding
    {
      get { return monthBinding; }
      set
      {
        if (monthBinding != value)
        {
          if (monthBinding != null)
            monthBinding.Dispose();

          monthBinding = value;
          if (monthBinding != null)
          {
            monthBinding.Target = this;
            monthBinding.TargetPath = "Month";
            monthBinding.UpdateTarget();
          }

          OnPropertyChanged("MonthBinding");
        }
      }
    }

    public IEnumerable<HomeScreenBillViewModel> Paydays
    {
      get { return paydays; }
      set
      {
        // Same rule as Bills: only a different collection instance raises a notification from this
        // setter.
        if (paydays != value)
        {
          paydays = value;
          OnPropertyChanged("Paydays");
        }
      }
    }

    public Binding PaydaysBinding
    {
      get { return paydaysBinding; }
      set
      {
        if (paydaysBinding != value)
        {
          if (paydaysBinding != null)
            paydaysBinding.Dispose();

          paydaysBinding = value;
          if (paydaysBinding != null)
          {
            paydaysBinding.Target = this;
            paydaysBinding.TargetPath = "Paydays";
            paydaysBinding.UpdateTarget();
          }

          OnPropertyChanged("PaydaysBinding");
        }
      }
    }
    


    //methods
    protected override void OnDisposed()
    {
      // Clearing each binding through its setter disposes it before base teardown runs.
      BillColorsBinding = null;
      BillsBinding = null;
      MonthBinding = null;
      PaydaysBinding = null;
      RemainingExpenseCountBinding = null;
      RemainingExpensesBinding = null;

      base.OnDisposed();
    }
    
    
    private void InitializeTheme()
    {
      // Each binding reads a property of this control, and the date bar's own binding setters aim
      // it at its same-named property, so BillColors, Bills, Month and Paydays flow into the bar.
      // Both callbacks map an item to the day of month used to place its marker.
      DateBar<HomeScreenBillViewModel, HomeScreenBillViewModel> control = new DateBar<HomeScreenBillViewModel, HomeScreenBillViewModel>
                                                                            {
                                                                              BackgroundColor = Colors.ShardCalendarBorderPressed,
                                                                              BillColorsBinding = new Binding(this, "BillColors"),
                                                                              BillsBinding = new Binding(this, "Bills"),
                                                                              BillDayCallback = (b) => b.DayOfMonth,
                                                                              FilledColor = Colors.ShardTimelineFill,
                                                                              IsRangeLabelsHidden = true,
                                                                              MonthBinding = new Binding(this, "Month"),
                                                                              Padding = new MBThickness(0, 18, 0, 18),
                                                                              PaydayDayCallback = (p) => p.DayOfMonth,
                                                                              PaydaysBinding = new Binding(this, "Paydays"),
                                                                              TextColor = Colors.BlackText,
                                                                            };
                  // The control is registered as a child first. Its native view then goes into the
                  // timeline view, which places it at the top, above the balance strip.
                  AddControl(control);
                  View.AddDateBar(control.View);
    }
  }
}
