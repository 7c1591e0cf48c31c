/*
 * Presents one shard as a bill row: its name and ids pass straight through, a details line is
 * built from the shard's type, status and dates, and a logo is fetched on demand. The logo getter
 * starts one asynchronous load the first time it is read while empty. The callback stores the
 * result through the private setter, which moves the property-change subscription to the new logo
 * and raises a Logo change. Changes to a logo's Data are raised again as Logo changes, so bindings
 * refresh when image data arrives, and disposal clears the logo to detach that handler.
 */
using System;
using System.ComponentModel;
using Dorladex.Models;

namespace Dorladex.ViewModels.Main
{
    //--------------------------------------------------------------------------------------

    public class BillViewModel : ViewModel
    {
        private readonly Models.Shard shard;
        /// <summary>
        /// Null until the load callback delivers a logo; replaced only through the Logo setter so
        /// the change subscription follows it.
        /// </summary>
        private Models.Logo logo;
        /// <summary>
        /// True while a load request is outstanding, so repeated reads of Logo during binding do
        /// not start more requests.
        /// </summary>
        private bool logoLoading;

        //----------------------------------------------------------------------------------

        public BillViewModel(Models.Shard shard)
        {
            this.shard = shard;
        }

        //----------------------------------------------------------------------------------

        public string BillDisplayName => shard.DisplayName;

        //----------------------------------------------------------------------------------

        public string BillDetails => GetDetailsForBill();

        //----------------------------------------------------------------------------------

        public string BillId => shard.BillId;

        //----------------------------------------------------------------------------------

        public string ServiceId => shard.ServiceId;

        //----------------------------------------------------------------------------------

        public Models.Logo Logo
        {
            get
            {
                // A load starts only when nothing is stored, none is pending, the view model is
                // not disposed and the shard names a logo; in every case the current value,
                // possibly null, is returned.
                if (logo == null && !logoLoading && !IsDisposed && !string.IsNullOrEmpty(shard.LogoId))
                {
                    logoLoading = true;

                    Client.LoadLogo(shard.LogoId, (logo) =>
                    {
                        logoLoading = false;
                        // Goes through the setter, not the field, so the subscription is attached
                        // and a Logo change is raised for the binding that first read null.
                        Logo = logo;
                    });
                }

                return logo;
            }
            private set
            {
                // Assigning the same instance again does nothing, which keeps the handler from
                // being attached twice.
                if (!ReferenceEquals(logo, value))
                {
                    if (logo != null)
                    {
                        logo.PropertyChanged -= OnLogoPropertyChanged;
                    }

                    logo = value;

                    if (logo != null)
                    {
                        logo.PropertyChanged += OnLogoPropertyChanged;
                    }

                    OnPropertyChanged(nameof(Logo));
                }
            }
        }

        //----------------------------------------------------------------------------------

        protected override void OnDisposed()
        {
            // Clearing through the setter unsubscribes from the logo's PropertyChanged event.
            Logo = null;

            base.OnDisposed();
        }

        //----------------------------------------------------------------------------------

        private string GetDetailsForBill()
        {
            // Without a display date no details line is shown.
            if (!shard.DisplayDate.HasValue)
            {
                return null;
            }

            var displayDate = shard.DisplayDate.Value.ToDisplayTime();

            var displayDateString = displayDate.ToDateString();
            var displayTimeString = displayDate.ToShortTimeString();

            // Each shard type picks a format resource; types not listed fall to the default and
            // yield null.
            switch (shard.Type)
            {
                case Models.ShardType.OneTimePaid:
                {
                    // A paid one-time bill still reads as due while its status is pending or
                    // partly skipped.
                    switch (shard.BillStatus)
                    {
                        case Models.BillStatus.Pending:
                        case Models.BillStatus.PartialSkipped:
                            return string.Format(Resources.Strings.ShardBillDetailsDue, displayDateString);
                    }

                    return string.Format(Resources.Strings.ShardBillDetailsPaid, displayDateString);
                }
                case Models.ShardType.RecurringPaid:
                {
                    return string.Format(Resources.Strings.ShardBillDetailsPaid, displayDateString);
                }
                case Models.ShardType.RecurringSkipped:
                {
                    return string.Format(Resources.Strings.ShardBillDetailsSkipped, displayDateString);
                }
                case Models.ShardType.OneTimeScheduled:
                case Models.ShardType.OnlineScheduled:
                {
                    // Scheduled items for today also show the time, in a longer form on wide
                    // devices.
                    if (displayDate.IsToday())
                    {
                        return string.Format(DeviceInfo.IsWide ? Resources.Strings.ShardBillDetailsScheduledTimeLong : Resources.Strings.ShardBillDetailsScheduledTime, displayDateString, displayTimeString);
                    }

                    return string.Format(Resources.Strings.ShardBillDetailsScheduled, displayDateString);
                }
                case Models.ShardType.RecurringDue:
                case Models.ShardType.RealtimePayment:
                case Models.ShardType.MarkAsPaid:
                case Models.ShardType.Transfer:
                {
                    return string.Format(Resources.Strings.ShardBillDetailsScheduled, displayDateString);
                }
                case Models.ShardType.OneTimeDue:
                case Models.ShardType.OnlineBill:
                {
                    var plannedDate = shard.BillPlannedDate;

                    // The planned date is nullable, so this comparison is false both when it is
                    // null and when it holds the minimum value; either way the display date drives
                    // the text in the else branch.
                    if (plannedDate > DateTime.MinValue)
                    {
                        if (plannedDate.Value.IsToday())
                        {
                            if (!DeviceInfo.IsWide)
                            {
                                return Resources.Strings.ShardBillDetailsPlannedToday;
                            }

                            return Resources.Strings.ShardBillDetailsPlannedTodayLong;
                        }
                        else if (plannedDate.Value.IsPast())
                        {
                            // A past bill whose minimum due is exactly zero is reported as minimum
                            // paid instead of overdue.
                            if (shard.BillMinimumDue.HasValue && shard.BillMinimumDue.Value == decimal.Zero)
                            {
                                return Resources.Strings.ShardBillMinimumPaid;
                            }

                            var days = (DateTime.Now - plannedDate.Value).TotalDays;
                            // Whole elapsed days, rounded down: a planned date 2.7 days ago gives
                            // 2 and the plural format, while 1.3 days gives 1 and the singular
                            // text.
                            var roundedDays = Math.Floor(days);

                            if (roundedDays == 1)
                            {
                                if (!DeviceInfo.IsWide)
                                {
                                    return Resources.Strings.ShardBillDetailsPlannedPastOne;
                                }

                                return Resources.Strings.ShardBillDetailsPlannedPastOneLong;
                            }

                            return string.Format(DeviceInfo.IsWide ? Resources.Strings.ShardBillDetailsPlannedPastLong : Resources.Strings.ShardBillDetailsPlannedPast, roundedDays);
                        }
                        else
                        {
                            // A future planned date still formats the display date, not the
                            // planned one.
                            return string.Format(Resources.Strings.ShardBillDetailsPlanned, displayDateString);
                        }
                    }
                    else
                    {
                        // Without a usable planned date, only a past display date changes the
                        // text; otherwise control falls through to the plain due line below.
                        if (displayDate.IsPast())
                        {
                            if (shard.BillMinimumDue.HasValue && shard.BillMinimumDue.Value == decimal.Zero)
                            {
                                return Resources.Strings.ShardBillMinimumPaid;
                            }

                            var days = (DateTime.Now - displayDate).TotalDays;
                            var roundedDays = Math.Floor(days);

                            if (roundedDays == 1)
                            {
                                if (!DeviceInfo.IsWide)
                                {
                                    return Resources.Strings.ShardBillDetailsPastDueOne;
                                }

                                return Resources.Strings.ShardBillDetailsPastDueOneLong;
                            }

                            return string.Format(DeviceInfo.IsWide ? Resources.Strings.ShardBillDetailsPastDueLong : Resources.Strings.ShardBillDetailsPastDue, roundedDays);
                        }
                    }

                    return string.Format(Resources.Strings.ShardBillDetailsDue, displayDateString);
                }
                case Models.ShardType.Billstub:
                {
                    // Paid and skipped stubs report that outcome; any other stub status goes on to
                    // the planned-date check.
                    switch (shard.BillstubStatus)
                    {
                        case Models.BillstubStatus.Paid:
                            return string.Format(Resources.Strings.ShardBillDetailsPaid, displayDateString);
                        case Models.BillstubStatus.Skipped:
                            return string.Format(Resources.Strings.ShardBillDetailsSkipped, displayDateString);
                    }

                    {
                        var plannedDate = shard.BillPlannedDate;

                        // A planned date is used only when it is set and differs from the due
                        // date; otherwise the stub reads as due on its display date.
                        if (plannedDate > DateTime.MinValue && plannedDate != shard.BillDueDate)
                        {
                            if (plannedDate.Value.IsToday())
                            {
                                if (!DeviceInfo.IsWide)
                                {
                                    return Resources.Strings.ShardBillDetailsPlannedToday;
                                }

                                return Resources.Strings.ShardBillDetailsPlannedTodayLong;
                            }

                            return string.Format(Resources.Strings.ShardBillDetailsPlanned, displayDateString);
                        }
                    }

                    return string.Format(Resources.Strings.ShardBillDetailsDue, displayDateString);
                }
                default:
                {
                    return null;
                }
            }
        }

        //----------------------------------------------------------------------------------

        private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the logo's Data is forwarded; other logo property changes are
            // ignored.
            switch (e.PropertyName)
            {
                case nameof(Models.Logo.Data):
                {
                    OnPropertyChanged(nameof(Logo));
                }
                break;
            }
        }
    }

    //--------------------------------------------------------------------------------------
}
