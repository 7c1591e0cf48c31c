namespace Dorladex.Data
{
    using Dorladex.Controls;
    using Dorladex.Models;
    using System;
    using System.Globalization;

    /// <summary>
    /// Adorner of a bill row from Type, IsSyncing, IsSyncingCompleted and
    /// IsSyncingCompletedSyncStatus: the sync spinner while syncing, then the outcome of the sync;
    /// otherwise no adorner.
    /// </summary>
    class BillShardToAdornerImageConverter : IMultiValueConverter
    {
        public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            if ((Boolean)values[1])
                return new MBImage("Images/progress_sync_small");

            if ((Boolean)values[2])
            {
                switch ((SyncStatus)values[3])
                {
                    case SyncStatus.ErrorUnknown:
                    case SyncStatus.ErrorServer:
                    case SyncStatus.ErrorWorkflowTimeout:
                    case SyncStatus.ErrorTimeout:
                        return new MBImage("Images/chiclet_error");
                }
                return new MBImage("Images/chiclet_completed");
            }
            return null;
        }

        public Object[] ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
