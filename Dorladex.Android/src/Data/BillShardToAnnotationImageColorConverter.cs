/*
 * Chooses the color of a bill shard's annotation image from its type in values[0] and its due date
 * in values[1]. Only the three pay types look at the date; every other type, and a missing date,
 * get the plain annotation color.
 */
namespace Dorladex.Data
{
    using Dorladex.Controls;
    using Dorladex.Models;
    using System;
    using System.Globalization;

    class BillShardToAnnotationImageColorConverter : IMultiValueConverter
    {
        public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            var type = (ShardType)values[0];
            switch (type)
            {
                case ShardType.Pay:
                case ShardType.PayInterest:
                case ShardType.PayScheduled:
                    var dueDate = (DateTime?)values[1];
                    if (dueDate != null)
                    {
                        var time = dueDate.Value;
                        // This check comes before IsPast, so a time that counts as both soon and
                        // past gets the warning color, not the error color.
                        if (time.IsNowOrSoon())
                            return Colors.ShardAnnotationImageWarning;
                        if (time.IsPast())
                            return Colors.ShardAnnotationImageError;
                    }
                    break;
            }
            return Colors.ShardAnnotationImage;
        }

        public Object[] ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
