/*
 * Returns true when a set of profile field flags contains the field chosen at construction.
 * HasFlag needs every bit of that field to be set, so a combined field only matches when all of
 * its bits are set. A zero field always matches.
 */
using System;
using System.Globalization;
using Dorladex.Models;
namespace Dorladex.Data
{
    internal class ProfileFieldsToVisibilityConverter : IValueConverter
    {
		public ProfileFieldsToVisibilityConverter(ProfileFields field)
		{
			this.field = field;
        }

		private ProfileFields field;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
			ProfileFields profileFields = (ProfileFields)value;

			if (profileFields.HasFlag(this.field))
            {
                return true;
            }

            return false;
        }

		public object ConvertBack(object values, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
