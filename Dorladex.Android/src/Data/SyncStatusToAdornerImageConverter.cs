namespace Dorladex.Data
{
    using Dorladex.Controls;
    using Dorladex.Models;
    using System;
    using System.Globalization;

    /// <summary>
    /// Adorner of a biller row from its SyncStatus and BillerType: completed, error or in
    /// progress; any other status shows no adorner.
    /// </summary>
    class SyncStatusToAdornerImageConverter : IMultiValueConverter
    {
        public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            // An integration biller has nothing to sync and always shows as completed.
            if ((BillerType)values[1] == BillerType.PrismIntegration)
                return new MBImage("Images/chiclet_completed");

            switch ((SyncStatus)values[0])
            {
                case SyncStatus.Completed:
                case SyncStatus.Scraping:
                case SyncStatus.Discovered:
                    return new MBImage("Images/chiclet_completed");
                case SyncStatus.ErrorUnknown:
                case SyncStatus.ErrorServer:
                case SyncStatus.ErrorWorkflowTimeout:
                case SyncStatus.ErrorTimeout:
                    return new MBImage("Images/chiclet_error");
                case SyncStatus.Uninitiated:
                case SyncStatus.Disconnected:
                case SyncStatus.WorkflowCreated:
                    return new MBImage("Images/chiclet_progress");
            }
            return null;
        }

        public Object[] ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
