/*
 * Picks the small status icon for a bill shard from four bound values, in this order: shard type,
 * balance, date and bill status. Each listed shard type has its own branch. Unlisted types get
 * null, and so do pay shards with no date or with a date that is neither soon nor past. Pay,
 * PayInterest and PayScheduled share the same date logic, but only PayScheduled checks the bill
 * status first.
 */
namespace Dorladex.Data
{
    using Dorladex.Controls;
    using Dorladex.Models;
    using System;
    using System.Globalization;

    class BillShardToAnnotationImageConverter : IMultiValueConverter
    {
        public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            // values needs at least four entries; values[0] and values[3] must be non-null enum
            // values, or the casts throw.
            var type = (ShardType)values[0];
            var balance = (Decimal?)values[1];
            var date = (DateTime?)values[2];
            var billStatus = (BillStatus)values[3];

            switch (type)
            {
                case ShardType.CustomDisplayRecurring:
                    // A canceled or completed recurring display shows no icon; every other status
                    // shows the completed icon.
                    if (billStatus == BillStatus.BillCanceled || billStatus == BillStatus.BillCompleted)
                        return null;
                    return new MBImage("Images/cell_icon_completed_small");

                case ShardType.Pay:
                case ShardType.PayInterest:
                    if (date != null)
                    {
                        var time = date.Value;
                        // The soon check runs first, so a date that is both soon and past shows
                        // the warning icon.
                        if (time.IsNowOrSoon())
                            return new MBImage("Images/cell_icon_warning_small");
                        if (time.IsPast())
                        {
                            // A past date with a balance of exactly 0 shows no icon, while a null
                            // balance still gets the error icon.
                            if (balance != null && balance == 0)
                                return null;
                            return new MBImage("Images/cell_icon_error_small");
                        }
                    }
                    break;

                case ShardType.PayScheduled:
                    // Status wins over date here: a Scheduled bill whose date is past shows the
                    // scheduled icon, not the error icon.
                    if (billStatus == BillStatus.CancelProcessed)
                        return new MBImage("Images/cell_icon_completed_small");
                    if (billStatus == BillStatus.CancelScheduled)
                        return new MBImage("Images/cell_icon_dismissed_small");
                    if (billStatus == BillStatus.Scheduled)
                        return new MBImage("Images/cell_icon_scheduled_small");
                    if (date != null)
                    {
                        var time = date.Value;
                        if (time.IsNowOrSoon())
                            return new MBImage("Images/cell_icon_warning_small");
                        if (time.IsPast())
                        {
                            if (balance != null && balance == 0)
                                return null;
                            return new MBImage("Images/cell_icon_error_small");
                        }
                    }
                    break;

                case ShardType.Paid: return new MBImage("Images/cell_icon_completed_small");
                case ShardType.PaidVoid: return new MBImage("Images/cell_icon_dismissed_small");
                // These six recurring, scheduled and disconnect types all share the scheduled
                // icon, whatever their date or status.
                case ShardType.PayRecurring:
                case ShardType.PayRecurringAdded:
                case ShardType.PayRecurringRemoved:
                case ShardType.PayScheduledAdded:
                case ShardType.PayScheduledNotProcessed:
                case ShardType.InfoDisconnectScheduled:
                    return new MBImage("Images/cell_icon_scheduled_small");
            }
            return null;
        }

        public Object[] ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
