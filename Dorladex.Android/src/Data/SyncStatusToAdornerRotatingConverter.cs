/*
 * Tells a biller row's adorner whether to spin, from one SyncStatus value. It spins for the same
 * three statuses that SyncStatusToAdornerImageConverter shows with the progress image.
 */
namespace Dorladex.Data
{
    using Dorladex.Models;
    using System;
    using System.Globalization;

    /// <summary>
    /// Spins the adorner while a biller's sync has not finished.
    /// </summary>
    class SyncStatusToAdornerRotatingConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // The value is unboxed straight to SyncStatus, so a null value throws rather than
            // giving false.
            switch ((SyncStatus)value)
            {
                case SyncStatus.Uninitiated:
                case SyncStatus.Disconnected:
                case SyncStatus.WorkflowCreated:
                    return true;
            }
            // Completed, error and any other status leave the adorner still.
            return false;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
