/*
 * Builds the balance-trend chart data for one sub-service. Populate loads the biller
 * asynchronously and finds the sub-service. When the biller is detailed, PopulateTrend takes the
 * matching balance's points as series and splits them by sign into the segments of
 * IndividualSeries. A change to the biller's Detailed flag, its Balances collection or the series
 * itself rebuilds the data, and a change to the sub-service's Hidden flag refreshes visibility.
 * MinDate and MaxDate give the chart's date window, which is wider on tablets, and OnDisposed
 * removes the handlers attached along the way.
 */
using Dorladex.Models;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Dorladex.ViewModels.Services.SubServices;

public class SubServiceBalanceTrendViewModel : ViewModel
{
    #region Private Fields

    /// <summary>
    /// Points of the current balance. Whenever this instance is replaced, its CollectionChanged
    /// handler must be moved to the new one.
    /// </summary>
    private ObservableCollection<BalancePoint>? series;

    /// <summary>
    /// Segments built from series by CreateIndividualBalanceSeries: the creditsSeries segments
    /// first, then the paymentsSeries runs.
    /// </summary>
    private List<List<BalancePoint>>? individualSeries;

    private Biller? biller;
    private SubService? subService;
    private Balance? balance;

    #endregion

    #region Public Properties

    /// <summary>
    /// Should BalanceTrend section be visible?
    /// </summary>
    public bool IsSectionVisible
    {
        get
        {
            // Hidden and change-tracking sub-services never show the trend, whatever data exists.
            if (subService is not null)
            {
                if (subService.Hidden)
                    return false;

				if (subService.Type == SubServiceType.ChangeTracking)
					return false;
			}

            // Otherwise the section needs detailed data and at least one point.
            return biller is not null && biller.Detailed && series is not null && series.Any();
        }
    }

    public IEnumerable<IEnumerable<BalancePoint>>? IndividualSeries
    {
        get { return individualSeries; }
    }

    public DateTime MinDate
    {
        get
        {
            // The window ends at the latest point and reaches back TrendSpanDays + 1 days. That is
            // -29 days on a tablet and -14 on a phone, so a latest point on day D gives a start of
            // D minus 29 or D minus 14.
            var maxDate = MaxDate;
            // Returns DateTime.MinValue instead of offsetting an empty date. Subtracting days from
            // DateTime.MinValue would throw ArgumentOutOfRangeException.
            if (maxDate.IsEmpty()) return DateTime.MinValue;
            return maxDate.AddDays(TrendSpanDays + 1);
        }
    }

    public DateTime MaxDate
    {
        get
        {
            // Returns the latest Synced value among the points; a null series falls back to
            // DateTime.MinValue.
            return series?.Select(b => b.Synced).OrderByDescending(d => d).FirstOrDefault() ?? DateTime.MinValue;
        }
    }

    private int TrendSpanDays
    {
        // The value is negative so that MinDate can add it to move back from the latest point.
        get { return DeviceInfo.IsTablet ? -30 : -15; }
    }

    public bool HasOutstanding
    {
        get { return balance?.Outstanding is not null; }
    }

    #endregion

    #region Methods 

    protected override void OnInitialized()
    {
        Populate();
        base.OnInitialized();
    }

    protected override void OnDisposed()
    {
        balance = null;

        if (biller is not null)
        {
            biller.PropertyChanged -= OnBillerPropertyChanged;
            biller.Balances.CollectionChanged -= OnBalancesCollectionChanged;
            biller = null;
        }

        if (subService is not null)
        {
            subService.PropertyChanged -= OnSubServicePropertyChanged;
            subService = null;
        }

        if (series is not null)
        {
            series.CollectionChanged -= OnSeriesCollectionChanged;
            series = null;
        }

        base.OnDisposed();
    }

    private void Populate()
    {
        var serviceId = GetParameter("ServiceID");
        var subServiceId = GetParameter("SubServiceID");
        Client.LoadService(serviceId!, biller =>
        {
            // Nothing is attached when the service is missing or when the view model was disposed
            // before the callback ran.
            if (biller is not null && !IsDisposed)
            {
                this.biller = biller;

                subService = this.biller.GetSubServiceById(subServiceId);
                if (subService is not null)
                {
                    // Handlers are attached only when the sub-service exists, so the later rebuild
                    // paths can dereference subService.
                    this.biller.PropertyChanged += OnBillerPropertyChanged;
                    this.biller.Balances.CollectionChanged += OnBalancesCollectionChanged;
                    subService.PropertyChanged += OnSubServicePropertyChanged;
                    if (this.biller.Detailed)
                    {
                        PopulateTrend();
                    }
                }
            }
        });
    }

    private void PopulateTrend()
    {
        // Detaches from the old series first. Otherwise a replaced collection would still trigger
        // rebuilds here, and a reused instance would be subscribed twice.
        if (series is not null)
        {
            series.CollectionChanged -= OnSeriesCollectionChanged;
        }

        // The trend uses the balance whose Id matches the sub-service's BalanceId.
        balance = biller!.Balances.FirstOrDefault(b => b.Id == subService!.BalanceId);
        if (balance is not null)
        {
            series = balance.GetPoints();
            // Segments are built before the handler is attached, and after that they are rebuilt
            // on every change to the series.
            CreateIndividualBalanceSeries();
            series.CollectionChanged += OnSeriesCollectionChanged;
        }
        else
        {
            series = null;
        }

        OnPropertyChanged(string.Empty);
    }

    /// <summary>
    /// Create separate balance's series for credit and payment 
    /// </summary>
    private void CreateIndividualBalanceSeries()
    {
        // Walks the points once, in order. A negative point closes the current non-negative run
        // into paymentsSeries and adds a segment of the previous point and itself to
        // creditsSeries. A non-negative point that follows a negative one first adds a connecting
        // two-point segment, then joins the current run. For amounts 5, 3, -2, 4, 6 this gives
        // creditsSeries [3,-2], [-2,4] and paymentsSeries [5,3], [4,6]. A negative first point has
        // no predecessor and forms a one-point segment.
        var creditsSeries = new List<List<BalancePoint>>();
        var paymentsSeries = new List<List<BalancePoint>>();

        var currentSeries = new List<BalancePoint>();
        BalancePoint? previousPoint = null;

        foreach (var point in series!)
        {
            if (point.Amount < 0)
            {
                if (currentSeries.Count > 0)
                {
                    paymentsSeries.Add(currentSeries);
                    currentSeries = new List<BalancePoint>();
                }

                var miniSeries = new List<BalancePoint>();

                if (previousPoint is not null)
                {
                    miniSeries.Add(previousPoint);
                }

                miniSeries.Add(point);
                creditsSeries.Add(miniSeries);
            }
            else
            {
                if (previousPoint is not null && previousPoint.Amount < 0)
                {
                    var miniSeries = new List<BalancePoint>();
                    miniSeries.Add(previousPoint);
                    miniSeries.Add(point);
                    creditsSeries!.Add(miniSeries);
                }

                currentSeries.Add(point);
            }

            previousPoint = point;
        }

        if (currentSeries.Count > 0)
        {
            paymentsSeries.Add(currentSeries);
        }

        // A new list is assigned rather than cleared, so the IndividualSeries reference changes on
        // each rebuild.
        individualSeries = new List<List<BalancePoint>>();
        individualSeries.AddRange(creditsSeries);
        individualSeries.AddRange(paymentsSeries);
    }

    #endregion

    #region Actions 

    private void OnBillerPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(Biller.Detailed):
                PopulateTrend();
                break;
        }
    }

    private void OnSubServicePropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(SubService.Hidden):
                OnPropertyChanged(nameof(IsSectionVisible));
                break;
        }
    }

    private void OnBalancesCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Balance changes matter only while detailed data is shown.
        if (biller!.Detailed)
        {
            PopulateTrend();
        }
    }

    private void OnSeriesCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Any change to the points rebuilds the segments and refreshes every property, because
        // visibility and the date window also depend on the points.
        CreateIndividualBalanceSeries();

        OnPropertyChanged(string.Empty);
    }

    #endregion 
}
