/*
 * Turns collections of bills and paydays into per-day markers on a month bar. Each item is reduced
 * to a day number through a caller-supplied callback, bills also get a color from a palette, and
 * the lists are then handed to the native view. UpdateBills and UpdatePaydays rebuild these lists
 * whenever the collection, callback or palette changes, and whenever an observable collection
 * raises CollectionChanged. Appearance properties such as colors, padding, month and range-label
 * visibility pass straight through to the view. Each XBinding property owns its Binding and aims
 * it at the matching property here, and OnDisposed disposes all of them and detaches the
 * collection handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Dorladex.Data;
using Dorladex.ViewModels.Main;

namespace Dorladex.Controls.Specialized
{
  //########################################################################################################################
  internal class DateBar<TBill,TPayday> : Control<MBDateBarView>
  {
    //fields
    private Binding filledColorBinding;
    private Binding monthBinding;
    private IEnumerable<TBill> bills;
    private ColorPalette<TBill> billColors;
    private Binding billColorsBinding;
    /// <summary>
    /// Maps a bill to its day number; until it is set, UpdateBills sends only nulls to the view.
    /// </summary>
    private Func<TBill, int>  billDayCallback;
    private Binding billsBinding;
    private IEnumerable<TPayday> paydays;
    /// <summary>
    /// Maps a payday to its day number; paydays have no palette, so only this callback and the
    /// collection are needed.
    /// </summary>
    private Func<TPayday, int> paydayDayCallback;
    private Binding paydaysBinding;
    private Binding textColorBinding;
    private Binding paddingBinding;
    private Binding isRangeLabelsHiddenBinding;

    
    //.ctor
    public DateBar()
      : base(new MBDateBarView())
    {
    }
    
    
    //properties
    public new MBDateBarView View
    {
      get { return base.View; }
    }

    public override MBColor BackgroundColor
    {
      get { return View.BackgroundColor; }
      set
      {
        // Goes through MBColor.Equals rather than !=; only a real change reaches the view and
        // raises a notification.
        if (!MBColor.Equals(View.BackgroundColor, value))
        {
          View.BackgroundColor = value;
          OnPropertyChanged("BackgroundColor");
        }
      }
    }

    public MBColor FilledColor
    {
      get { return View.FilledColor; }
      set
      {
        if (!MBColor.Equals(View.FilledColor, value))
        {
          View.FilledColor = value;
          OnPropertyChanged("FilledColor");
        }
      }
    }

    public Binding FilledColorBinding
    {
      get { return filledColorBinding; }
      set
      {
        if (filledColorBinding != value)
        {
          if (filledColorBinding != null)
            filledColorBinding.Dispose();

          filledColorBinding = value;
          if (filledColorBinding != null)
          {
            filledColorBinding.Target = this;
            filledColorBinding.TargetPath = "FilledColor";
            filledColorBinding.UpdateTarget();
          }

          OnPropertyChanged("FilledColorBinding");
        }
      }
    }

    public DateTime Month
    {
      get { return View.Month; }
      set
      {
        // Month is stored only on the view; this control keeps no copy.
        if (View.Month != value)
        {
          View.Month = value;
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

    /// <summary>
    /// List of bill objects
    /// </summary>
    public IEnumerable<TBill> Bills
    {
      get { return bills; }
      set
      {
        // Assigning the same instance skips the handler changes and the notification but still
        // calls UpdateBills. Re-setting a non-observable collection after editing it therefore
        // still redraws the markers.
        if (bills != value)
        {
          // The handler is detached from the old collection before the field changes, so a
          // collection no longer shown stops triggering UpdateBills.
          if (bills != null)
          {
            INotifyCollectionChanged observable;
            if ((observable = bills as INotifyCollectionChanged) != null)
              observable.CollectionChanged -= OnBillsCollectionChanged;
          }

          bills = value;

          // Only collections implementing INotifyCollectionChanged are observed. A plain list or
          // array is read once, and later edits to it are not seen until Bills is set again.
          if (bills != null)
          {
            INotifyCollectionChanged observable;
            if ((observable = bills as INotifyCollectionChanged) != null)
              observable.CollectionChanged += OnBillsCollectionChanged;
          }

          UpdateBills();
          OnPropertyChanged("Bills");
        }
        else
          UpdateBills();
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
            // TargetPath is fixed here regardless of what the caller passed, and UpdateTarget runs
            // only after Target and TargetPath are set.
            billsBinding.UpdateTarget();
          }

          OnPropertyChanged("BillsBinding");
        }
      }
    }

    public Func<TBill, int> BillDayCallback
    {
      get { return billDayCallback; }
      set
      {
        // Delegates compare by target and method, so swapping in a different callback rebuilds the
        // bill lists at once.
        if (billDayCallback != value)
        {
          billDayCallback = value;
          UpdateBills();

          OnPropertyChanged("BillDayCallback");
        }
      }
    }

    /// <summary>
    /// Color palette for determining color assignments of the bills
    /// </summary>
    public ColorPalette<TBill> BillColors
    {
      get { return billColors; }
      set
      {
        if (billColors != value)
        {
          // The palette is asked afresh for every bill, so a new palette recolors all markers
          // immediately.
          billColors = value;
          UpdateBills();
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

    /// <summary>
    /// List of payday objects
    /// </summary>
    public IEnumerable<TPayday> Paydays
    {
      get { return paydays; }
      set
      {
        if (paydays != value)
        {
          // Same subscription handling as Bills, using the payday handler.
          if (paydays != null)
          {
            INotifyCollectionChanged observable;
            if ((observable = paydays as INotifyCollectionChanged) != null)
              observable.CollectionChanged -= OnPaydaysCollectionChanged;
          }

          paydays = value;

          if (paydays != null)
          {
            INotifyCollectionChanged observable;
            if ((observable = paydays as INotifyCollectionChanged) != null)
              observable.CollectionChanged += OnPaydaysCollectionChanged;
          }

          UpdatePaydays();
          OnPropertyChanged("Paydays");
        }
        else
          UpdatePaydays();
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

          // Setting null only disposes the old binding; Paydays keeps whatever value it last
          // received.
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

    public Func<TPayday, int> PaydayDayCallback
    {
      get { return paydayDayCallback; }
      set
      {
        if (paydayDayCallback != value)
        {
          paydayDayCallback = value;
          UpdatePaydays();

          OnPropertyChanged("PaydayDayCallback");
        }
      }
    }

    public MBColor TextColor
    {
      get { return View.TextColor; }
      set
      {
        if (!MBColor.Equals(View.TextColor, value))
        {
          View.TextColor = value;
          OnPropertyChanged("TextColor");
        }
      }
    }

    public Binding TextColorBinding
    {
      get { return textColorBinding; }
      set
      {
        if (textColorBinding != value)
        {
          if (textColorBinding != null)
            textColorBinding.Dispose();

          textColorBinding = value;
          if (textColorBinding != null)
          {
            textColorBinding.Target = this;
            textColorBinding.TargetPath = "TextColor";
            textColorBinding.UpdateTarget();
          }

          OnPropertyChanged("TextColorBinding");
        }
      }
    }

    public MBThickness Padding
    {
      get { return View.Padding; }
      set
      {
        // No equality check here, unlike the other setters: every assignment writes the view and
        // raises PropertyChanged.
        View.Padding = value;
        OnPropertyChanged("Padding");
      }
    }

    public Binding PaddingBinding
    {
      get { return paddingBinding; }
      set
      {
        if (paddingBinding != value)
        {
          if (paddingBinding != null)
            paddingBinding.Dispose();

          paddingBinding = value;
          if (paddingBinding != null)
          {
            paddingBinding.Target = this;
            paddingBinding.TargetPath = "Padding";
            paddingBinding.UpdateTarget();
          }

          OnPropertyChanged("PaddingBinding");
        }
      }
    }

    public bool IsRangeLabelsHidden
    {
      get { return View.IsRangeLabelsHidden; }
      set
      {
        if (View.IsRangeLabelsHidden != value)
        {
          View.IsRangeLabelsHidden = value;
          OnPropertyChanged("IsRangeLabelsHidden");
        }
      }
    }

    public Binding IsRangeLabelsHiddenBinding
    {
      get { return isRangeLabelsHiddenBinding; }
      set
      {
        if (isRangeLabelsHiddenBinding != value)
        {
          if (isRangeLabelsHiddenBinding != null)
            isRangeLabelsHiddenBinding.Dispose();

          isRangeLabelsHiddenBinding = value;
          if (isRangeLabelsHiddenBinding != null)
          {
            isRangeLabelsHiddenBinding.Target = this;
            isRangeLabelsHiddenBinding.TargetPath = "IsRangeLabelsHidden";
            isRangeLabelsHiddenBinding.UpdateTarget();
          }

          OnPropertyChanged("IsRangeLabelsHiddenBinding");
        }
      }
    }
    
    
    
    //methods
    public void UpdateBills()
    {
      // All three inputs are required. If any is null, the view receives null for both lists
      // rather than empty ones, whereas an empty collection yields two empty lists.
      if (bills != null && billColors != null && billDayCallback != null)
      {
        List<int> days = new List<int>();
        List<MBColor> colors = new List<MBColor>();

        // days and colors stay parallel in enumeration order. For example, bills due on the 5th
        // and 20th produce days [5, 20] and colors [the first bill's palette color, the second
        // bill's palette color].
        foreach (TBill bill in bills)
        {
          days.Add(billDayCallback(bill));
          colors.Add(billColors.GetColor(bill));
        }

        View.UpdateBills(days, colors);
      }
      else
        View.UpdateBills(null, null);
    }

    public void UpdatePaydays()
    {
      // Without a collection or callback the view receives null; an empty collection yields an
      // empty list.
      if (paydays != null && paydayDayCallback != null)
      {
        List<int> days = new List<int>();

        // Duplicate days are kept, so two paydays on the 15th give [15, 15].
        foreach (TPayday payday in paydays)
          days.Add(paydayDayCallback(payday));

        View.UpdatePaydays(days);
      }
      else
        View.UpdatePaydays(null);
    }



    protected override void OnDisposed()
    {
      // Clearing each binding through its setter disposes it. The collection handlers are detached
      // afterward so the collections stop calling into this control once it is disposed.
      BillsBinding = null;
      BillColorsBinding = null;
      FilledColorBinding = null;
      IsRangeLabelsHiddenBinding = null;
      MonthBinding = null;
      PaddingBinding = null;
      PaydaysBinding = null;
      TextColorBinding = null;

      if (paydays != null)
      {
        INotifyCollectionChanged observable;
        if ((observable = paydays as INotifyCollectionChanged) != null)
          observable.CollectionChanged -= OnPaydaysCollectionChanged;
      }

      if (bills != null)
      {
        INotifyCollectionChanged observable;
        if ((observable = bills as INotifyCollectionChanged) != null)
          observable.CollectionChanged -= OnBillsCollectionChanged;
      }

      base.OnDisposed();
    }


    private void OnBillsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Any kind of change (add, remove or reset) leads to a full rebuild of the bill lists rather
      // than an incremental update.
      UpdateBills();
    }

    private void OnPaydaysCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Same full rebuild for paydays.
      UpdatePaydays();
    }
  }
}
