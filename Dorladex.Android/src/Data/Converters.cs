/*
 * Turns model values (sync status and balance age, payday and reminder settings, booleans, payment
 * deadlines, PIN timeouts, share app types and balance types) into the colors, images, strings,
 * booleans and keyboard types that bound views display. Each class implements Convert from
 * IValueConverter or IMultiValueConverter, and the multi-value ones read positional arrays whose
 * order the binding must match. Three converters repeat one rule on sync status and balance age,
 * so the annotation color, the annotation icon and the adorner text only agree while that rule
 * stays the same in all three. Every ConvertBack throws, so these bindings only flow from model to
 * view. BooleanToObjectConverter holds two values fixed at construction, and its subclasses only
 * choose the type; BooleanToImageConverter can instead cache two images and releases them in
 * Dispose.
 */
namespace Dorladex.Data
{
    using Controls;
    using Models;
    using Resources;
    using System;

    /// <summary>
    /// Picks the annotation color from values[0] (a SyncStatusCode) and values[1] (a BalanceAge);
    /// both elements are unboxed directly, so a null, a missing element or a different type throws
    /// instead of falling back to a default color.
    /// </summary>
    internal class SyncStatusAndTimeToAnnotationImageColorConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts a <see cref="SyncStatusCode"/> enum and a <see cref="BalanceAge"/> enum to a <see cref="MBColor"/> image
        /// </summary>
        /// <param name="values">Expected to be array of type <see cref="SyncStatusCode"/> and <see cref="BalanceAge"/></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        public Object Convert(Object[] values, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Age is read before status because a Fresh age decides the result alone: values[0] is
            // never touched on that path and the result is Transparent whatever the status.
            var timeAge = (BalanceAge)values[1];
            if (timeAge != BalanceAge.Fresh)
            {
                var statusCode = (SyncStatusCode)values[0];
                // Only InUse and InQueue count as valid; every other status code is treated as
                // invalid.
                var isInvalid = statusCode != SyncStatusCode.InUse && statusCode != SyncStatusCode.InQueue;

                // An invalid status wins over the age, so InUse gives the Soon color but any other
                // status with a Soon age still gets the error color.
                if (isInvalid)
                {
                    return Colors.ShardAnnotationImageError;
                }

                // Example: InQueue with Warning falls through the status check and lands on
                // ShardAnnotationImageWarning, while InUse with Stale lands on the error color.
                switch (timeAge)
                {
                    case BalanceAge.Soon:
                         return Colors.ShardAnnotationImage;

                    case BalanceAge.Warning:
                        return Colors.ShardAnnotationImageWarning;

                    case BalanceAge.Stale:
                        return Colors.ShardAnnotationImageError;
                }
            }
            
            // Reached for a Fresh age, and also for a non-Fresh age that is none of Soon, Warning
            // or Stale when the status is valid.
            return Colors.Transparent;
        }

        /// <see cref="IValueConverter.ConvertBack"/>
        public Object[] ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: a binding that tries to push a color back into the model gets
            // NotSupportedException.
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Applies the same status and age rule as the color converter above but returns a small icon;
    /// a new MBImage is built on every call rather than shared.
    /// </summary>
    internal class SyncStatusAndTimeToAnnotationImageConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts a <see cref="SyncStatusCode"/> enum and a <see cref="BalanceAge"/> enum to a <see cref="MBImage"/>
        /// </summary>
        /// <param name="values">Expected to be array of type <see cref="SyncStatusCode"/> and <see cref="BalanceAge"/></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        public Object Convert(Object[] values, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            var timeAge = (BalanceAge)values[1];
            if (timeAge != BalanceAge.Fresh)
            {
                // Status is only unboxed once the age is known not to be Fresh, matching the color
                // converter so the two stay in step.
                var statusCode = (SyncStatusCode)values[0];
                var isInvalid = statusCode != SyncStatusCode.InUse && statusCode != SyncStatusCode.InQueue;

                if (isInvalid)
                {
                    // Any status other than InUse or InQueue shows the error icon regardless of
                    // age, like the error color above.
                    return new MBImage("Images/cell_icon_error_small");
                }

                switch (timeAge)
                {
                    case BalanceAge.Soon:
                        // Soon and Warning share the warning icon here, even though the color
                        // converter gives Soon the plain annotation color and only Warning the
                        // warning color.
                        return new MBImage("Images/cell_icon_warning_small");

                    case BalanceAge.Warning:
                        return new MBImage("Images/cell_icon_warning_small");

                    case BalanceAge.Stale:
                        return new MBImage("Images/cell_icon_error_small");
                }
            }
            // Null means no icon: a Fresh age, or a valid status whose age is outside the three
            // listed cases; AccountToAdornerTextVisibilityConverter returns true in exactly these
            // cases.
            return null;
        }

        /// <see cref="IValueConverter.ConvertBack"/>
        public Object[] ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Builds a date badge: the same background path, font and text color every time, with only the
    /// overlaid text depending on the date.
    /// </summary>
    internal class DateTimeToImageConverter : IValueConverter
    {
        /// <see cref="IValueConverter.Convert"/>
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Path and font never change in this method, so a null date still yields a badge
            // image, just with empty text, instead of null.
            var path = "Images/date_empty";
            var font = Fonts.FontDateNormal;
            var text = string.Empty;

            // Unboxing to DateTime? lets a null value through as null, whereas a value of another
            // type throws InvalidCastException.
            DateTime? nulledDate = (DateTime?)value;
            if (nulledDate != null)
            {
                var date = (DateTime)nulledDate;

                // IsNow is tested before IsSoon, so a date that satisfies both shows "!" and never
                // "?".
                if (date.IsNow())
                {
                    text = "!";
                }
                else if (date.IsSoon())
                {
                    text = "?";
                }
                else
                {
                    // Only the day number of the converted display time is shown, without month,
                    // so a display time on the 9th shows "9" and one on the 23rd shows "23".
                    text = date.ToDisplayTime().Day.ToString();
                }
            }

            return new MBTextImage(path)
            {
                Font = font,
                Text = text,
                TextColor = Colors.BlackText,
                TextOffset = MBMetrics.Scale(2)
            };
        }

        /// <see cref="IValueConverter.ConvertBack"/>
        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Chooses the keyboard for a proof entry field from its ProofTraits value; the value is
    /// unboxed directly, so null throws.
    /// </summary>
    internal sealed class ProofTraitsToKeyboardTypeConverter : IValueConverter
    {
        /// <see cref="IValueConverter.Convert"/>
        public Object Convert(Object value, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            var traits = (ProofTraits)value;
            // Only an exact match with Numeric selects the numbers-and-punctuation keyboard; any
            // other value gets the text keyboard.
            if (traits == ProofTraits.Numeric)
            {
                return MBKeyboardType.NumbersAndPunctuation;
            }
            return MBKeyboardType.Text;
        }

        /// <see cref="IValueConverter.ConvertBack"/>
        public Object ConvertBack(Object value, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Decides whether the adorner text is shown, from values[0] (SyncStatusCode), values[1]
    /// (BalanceAge) and values[2] (Boolean); it returns true exactly when the annotation image
    /// converter would return no icon and values[2] is false.
    /// </summary>
    internal class AccountToAdornerTextVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts 3 values to a <see cref="System.Boolean"/>
        /// </summary>
        /// <param name="values">Expected <see cref="SyncStatusCode"/>, <see cref="BalanceAge"/>, and <see cref="System.Boolean">value</see>, respectively</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        public Object Convert(Object[] values, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // values[2] is checked first, so when it is true the text is hidden and the status and
            // age elements are never unboxed.
            if ((Boolean)values[2])
            {
                return false;
            }
            // As in the image converters, a Fresh age skips the status check entirely and ends
            // with the text visible.
            var timeAge = (BalanceAge)values[1];

            if (timeAge != BalanceAge.Fresh)
            {
                var statusCode = (SyncStatusCode)values[0];
                // Same valid set as the image converters, InUse and InQueue; any other status
                // hides the text because an error icon is shown instead.
                var isInvalid = statusCode != SyncStatusCode.InUse && statusCode != SyncStatusCode.InQueue;

                if (isInvalid)
                {
                    return false;
                }

                // These are the three ages for which the image converters show an icon, so the
                // text is hidden whenever an icon takes its place.
                if (timeAge == BalanceAge.Soon || timeAge == BalanceAge.Warning || timeAge == BalanceAge.Stale)
                {
                    return false;
                }
            }

            // Example: InUse with Fresh and values[2] false returns true; InUse with Warning
            // returns false.
            return true;
        }

        /// <see cref="IValueConverter.ConvertBack"/>
        public Object[] ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Gives the placeholder for the day-of-month field, which depends on how often payday recurs.
    /// </summary>
    internal class PaydayFrequencyToDayOfMonthPlaceholderConverter : IValueConverter
    {
        /// <see cref="IValueConverter.Convert"/>
        public Object Convert(Object value, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            var frequency = (PaydayFrequency?)value;
            if (frequency != null)
            {
                // Only Monthly and Semimonthly have a placeholder; the other frequencies leave the
                // switch with no match and fall through to null instead of throwing.
                switch (frequency)
                {
                    case PaydayFrequency.Monthly:
                        return Strings.PaydayDay;
                    case PaydayFrequency.Semimonthly:
                        return Strings.PaydayDayOfMonth1;
                }
            }
            // Null covers both a null input and a frequency that has no day-of-month placeholder,
            // so the binding cannot tell the two apart.
            return null;
        }

        /// <see cref="IValueConverter.ConvertBack"/>
        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Maps each payday frequency to its localized display string; null gives null.
    /// </summary>
    internal class PaydayFrequenceyToStringConverter : IValueConverter
    {
        /// <see cref="IValueConverter.Convert"/>
        public Object Convert(Object value, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            var frequency = (PaydayFrequency?)value;
            if (frequency != null)
            {
                switch (frequency)
                {
                    case PaydayFrequency.Weekly:
                        return Strings.PaydayFrequencyWeekly;
                    case PaydayFrequency.Biweekly:
                        return Strings.PaydayFrequencyBiweekly;
                    case PaydayFrequency.Semimonthly:
                        return Strings.PaydayFrequencySemimonthly;
                    case PaydayFrequency.Monthly:
                        return Strings.PaydayFrequencyMonthly;
                    case PaydayFrequency.OneTime:
                        return Strings.PaydayFrequencyOneTime;
                    default:
                        // A numeric value that is none of the five named frequencies throws with
                        // parameter name "value", so any new frequency needs a case here or
                        // binding it fails.
                        throw new ArgumentOutOfRangeException("value");
                }
            }
            return null;
        }

        /// <see cref="IValueConverter.ConvertBack"/>
        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Maps a payday day-of-month rule to its localized label, with one case for each of the eight
    /// named rules.
    /// </summary>
    internal class PaydayDayOfMonthToStringConverter : IValueConverter
    {
        /// <see cref="IValueConverter.Convert"/>
        public Object Convert(Object value, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            var dayOfMonth = (PaydayDayOfMonth?)value;
            if (dayOfMonth != null)
            {
                switch (dayOfMonth)
                {
                    case PaydayDayOfMonth.FirstBusinessDay:
                        return Strings.PaydayDayOfMonthFirstBusinessDay;
                    case PaydayDayOfMonth.LastBusinessDay:
                        return Strings.PaydayDayOfMonthLastBusinessDay;
                    case PaydayDayOfMonth.FirstFriday:
                        return Strings.PaydayDayOfMonthFirstFriday;
                    case PaydayDayOfMonth.LastFriday:
                        return Strings.PaydayDayOfMonthLastFriday;
                    case PaydayDayOfMonth.SecondWednesday:
                        return Strings.PaydayDayOfMonthSecondWednesday;
                    case PaydayDayOfMonth.ThirdWednesday:
                        return Strings.PaydayDayOfMonthThirdWednesday;
                    case PaydayDayOfMonth.FourthWednesday:
                        return Strings.PaydayDayOfMonthFourthWednesday;
                    case PaydayDayOfMonth.SpecificDay:
                        return Strings.PaydayDayOfMonthSpecificDay;
                    default:
                        // A value outside the eight named rules throws rather than showing blank
                        // text.
                        throw new ArgumentOutOfRangeException("value");
                }
            }
            return null;
        }

        /// <see cref="IValueConverter.ConvertBack"/>
        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Shows a payday weekday by its enum name, not through the localized Strings resources the
    /// neighbouring converters use.
    /// </summary>
    internal class PaydayDayOfWeekToStringConverter : IValueConverter
    {
        /// <see cref="IValueConverter.Convert"/>
        public Object Convert(Object value, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            var dayOfWeek = (PaydayDayOfWeek?)value;
            if (dayOfWeek != null)
            {
                // Enum.ToString returns the member name, or the number as text for a value with no
                // named member, so the result follows the enum declaration rather than the user's
                // language.
                return dayOfWeek.Value.ToString();
            }
            return null;
        }

        /// <see cref="IValueConverter.ConvertBack"/>
        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Formats the next payday date for display; null gives null.
    /// </summary>
    internal class PaydayNextOccurenceToStringConverter : IValueConverter
    {
        /// <see cref="IValueConverter.Convert"/>
        public Object Convert(Object value, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            var occurence = (DateTime?)value;
            if (occurence != null)
            {
                // The quoted literals insert a space and a comma-space, giving the full month
                // name, the day without leading zero, a comma and the four-digit year; the month
                // name comes from the current culture, since the culture argument is not passed to
                // ToString.
                return occurence.Value.ToString("MMMM' 'd', 'yyyy");
            }
            return null;
        }

        /// <see cref="IValueConverter.ConvertBack"/>
        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Formats a reminder bill amount, showing nothing when no amount is set.
    /// </summary>
    internal class ReminderBillAmountToStringConverter : IValueConverter
    {
        /// <see cref="IValueConverter.Convert"/>
        public Object Convert(Object value, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Direct unbox to Decimal, so a null or a boxed value of another numeric type throws
            // instead of being formatted.
            var amount = (Decimal)value;
            // Decimal equality ignores scale, so 0m, 0.00m and -0m all count as zero and produce
            // an empty string.
            if (amount == Decimal.Zero)
            {
                return String.Empty;
            }
            return amount.ToCurrencyUsd();
        }

        /// <see cref="IValueConverter.ConvertBack"/>
        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Shows a biller category through its GetDisplayName extension; null gives null.
    /// </summary>
    internal class ReminderCategoryToStringConverter : IValueConverter
    {
        /// <see cref="IValueConverter.Convert"/>
        public Object Convert(Object value, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            var category = (BillerCategory?)value;
            if (category != null)
            {
                return category.Value.GetDisplayName();
            }
            return null;
        }

        /// <see cref="IValueConverter.ConvertBack"/>
        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Maps a reminder frequency to its localized string; null gives null.
    /// </summary>
    internal class ReminderFrequencyToStringConverter : IValueConverter
    {
        /// <see cref="IValueConverter.Convert"/>
        public Object Convert(Object value, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            var frequency = (ReminderFrequency?)value;
            if (frequency != null)
            {
                switch (frequency)
                {
                    case ReminderFrequency.Weekly:
                        return Strings.ReminderFrequencyWeekly;
                    case ReminderFrequency.Biweekly:
                        return Strings.ReminderFrequencyBiweekly;
                    case ReminderFrequency.Monthly:
                        return Strings.ReminderFrequencyMonthly;
                    case ReminderFrequency.Bimonthly:
                        return Strings.ReminderFrequencyBimonthly;
                    case ReminderFrequency.Quarterly:
                        return Strings.ReminderFrequencyQuarterly;
                    case ReminderFrequency.Semiyearly:
                        return Strings.ReminderFrequencySemiyearly;
                    case ReminderFrequency.Yearly:
                        return Strings.ReminderFrequencyYearly;
                    case ReminderFrequency.OneTime:
                        return Strings.ReminderFrequencyOneTime;
                    default:
                        // A value that is none of the eight named frequencies throws, so each new
                        // frequency needs a case here.
                        throw new ArgumentOutOfRangeException("value");
                }
            }
            return null;
        }

        /// <see cref="IValueConverter.ConvertBack"/>
        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Returns a visibility flag that is false only for Weekly and Biweekly reminders.
    /// </summary>
    internal class ReminderFrequencyToVisibilityConverter : IValueConverter
    {
        /// <see cref="IValueConverter.Convert"/>
        public Object Convert(Object value, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            var frequency = (ReminderFrequency?)value;
            if (frequency != null)
            {
                // The lifted comparison on the nullable value gives true for Monthly, Bimonthly,
                // Quarterly, Semiyearly, Yearly and OneTime.
                return frequency != ReminderFrequency.Weekly && frequency != ReminderFrequency.Biweekly;
            }
            // A null frequency counts as visible, the same as any frequency other than Weekly or
            // Biweekly.
            return true;
        }

        /// <see cref="IValueConverter.ConvertBack"/>
        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Maps a reminder interval to its localized text; only OneWeek, TwoWeeks and ThreeWeeks are
    /// handled.
    /// </summary>
    internal class ReminderIntervalToStringConverter : IValueConverter
    {
        /// <see cref="IValueConverter.Convert"/>
        public Object Convert(Object value, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            var interval = (ReminderInterval?)value;
            if (interval != null)
            {
                switch (interval)
                {
                    case ReminderInterval.OneWeek:
                        return Strings.ReminderIntervalOneWeek;
                    case ReminderInterval.TwoWeeks:
                        return Strings.ReminderIntervalTwoWeeks;
                    case ReminderInterval.ThreeWeeks:
                        return Strings.ReminderIntervalThreeWeeks;
                    default:
                        // Any other interval value throws rather than showing an empty label.
                        throw new ArgumentOutOfRangeException("value");
                }
            }
            return null;
        }

        /// <see cref="IValueConverter.ConvertBack"/>
        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Base for the two-choice converters below: a Boolean input selects one of two values fixed
    /// when the converter is created.
    /// </summary>
    internal class BooleanToObjectConverter<T> : IValueConverter
    {
        /// <summary>
        /// Private and only set in the constructor, so subclasses cannot change the pair after
        /// creation; a reference-type value is the same instance handed to every binding.
        /// </summary>
        private T trueValue;
        private T falseValue;
        
        /// <summary>
        /// Parameter order is true value then false value, and the subclass constructors forward
        /// them in that same order.
        /// </summary>
        public BooleanToObjectConverter(T trueValue, T falseValue)
        {
            this.falseValue = falseValue;
            this.trueValue = trueValue;
        }

        /// <see cref="IValueConverter.Convert"/>
        public Object Convert(Object value, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing to Boolean? lets null through, while a value of any other type throws
            // InvalidCastException.
            var nulledBool = (Boolean?)value;
            if (nulledBool != null)
            {
                return (Boolean)nulledBool ? this.trueValue : this.falseValue;
            }
            // Null input gives null even when T is a value type such as float or Int32, so the
            // target sees null rather than the default of T.
            return null;
        }
        

        /// <see cref="IValueConverter.ConvertBack"/>
        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Selects one of two colors; each result is the instance passed to the constructor, not a
    /// copy.
    /// </summary>
    internal class BooleanToColorConverter : BooleanToObjectConverter<MBColor>
    {
        /// <see cref="BooleanToObjectConverter{T}.BooleanToObjectConverter"/>
        public BooleanToColorConverter(MBColor trueValue, MBColor falseValue) : base(trueValue, falseValue) { }
    }

    /// <summary>
    /// Maps a Boolean to one of two images named by paths, either building a new image on every
    /// call or, when caching is requested, returning two images built once in the constructor.
    /// </summary>
    internal class BooleanToImageConverter : IValueConverter, IDisposable
    {
        /// <summary>
        /// Defaults to no caching, so the image fields stay null and every Convert call builds a
        /// new image.
        /// </summary>
        public BooleanToImageConverter(String trueValue, String falseValue)
            : this(trueValue, falseValue, false)
        {
        }

        public BooleanToImageConverter(String trueValue, String falseValue, Boolean cacheValues)
        {
            this.falseValue = falseValue;
            this.trueValue = trueValue;

            // With caching on, both images are built here, and Convert returns the same two
            // instances to every binding.
            if (cacheValues)
            {
                this.falseValueImage = new MBImage(this.falseValue);
                // The flag is set on both cached images here and cleared only in Dispose just
                // before each is disposed.
                this.falseValueImage.DisposeDisabled = true;

                this.trueValueImage = new MBImage(this.trueValue);
                this.trueValueImage.DisposeDisabled = true;
            }
        }

        /// <summary>
        /// Paths used to build images whenever no cached image exists, including after Dispose has
        /// cleared the cache.
        /// </summary>
        private String trueValue;
        /// <summary>
        /// Null unless the constructor was asked to cache; Dispose sets it back to null.
        /// </summary>
        private MBImage trueValueImage;
        private String falseValue;
        private MBImage falseValueImage;
        
        /// <see cref="IValueConverter.Convert"/>
        public Object Convert(Object value, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            var nulledBool = (Boolean?)value;
            if (nulledBool != null)
            {
                if ((Boolean)nulledBool)
                {
                    // The null-coalescing operator covers both modes: the cached image when there
                    // is one, otherwise a new image from the stored path.
                    return this.trueValueImage ?? new MBImage(this.trueValue);
                }
                else
                {
                    return this.falseValueImage ?? new MBImage(this.falseValue);
                }
            }
            return null;
        }

        /// <summary>
        /// Releases the two cached images; with caching off, or on a second call, both fields are
        /// null and nothing happens.
        /// </summary>
        public void Dispose()
        {
            if (this.falseValueImage != null)
            {
                // Clears the flag the constructor set so that the following Dispose call applies
                // to this image.
                this.falseValueImage.DisposeDisabled = false;
                this.falseValueImage.Dispose();
                // Nulling the field makes repeated Dispose calls harmless and makes any later
                // Convert fall back to building new images from the stored paths.
                this.falseValueImage = null;
            }

            if (this.trueValueImage != null)
            {
                this.trueValueImage.DisposeDisabled = false;
                this.trueValueImage.Dispose();
                this.trueValueImage = null;
            }
        }

        /// <see cref="IValueConverter.ConvertBack"/>
        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Float pair; the selected value is boxed on each Convert call and null input still gives
    /// null.
    /// </summary>
    internal class BooleanToFloatConverter : BooleanToObjectConverter<float>
    {
        /// <see cref="BooleanToObjectConverter{float}.BooleanToObjectConverter"/>
        public BooleanToFloatConverter(float trueValue, float falseValue) : base(trueValue, falseValue) { }
    }

    /// <summary>
    /// Selects one of two sounds supplied by the creator; the same instances are returned on every
    /// call.
    /// </summary>
    internal class BooleanToSoundConverter : BooleanToObjectConverter<MBSound>
    {
        /// <see cref="BooleanToObjectConverter{MBSound}.BooleanToObjectConverter"/>
        public BooleanToSoundConverter(MBSound trueValue, MBSound falseValue) : base(trueValue, falseValue) { }
    }

    internal class BooleanToFontConverter : BooleanToObjectConverter<MBFont>
    {
        /// <see cref="BooleanToObjectConverter{MBFont}.BooleanToObjectConverter"/>
        public BooleanToFontConverter(MBFont trueValue, MBFont falseValue) : base(trueValue, falseValue) { }
    }

    /// <summary>
    /// Selects one of two fixed strings; null input gives null, not an empty string.
    /// </summary>
    internal class BooleanToStringConverter : BooleanToObjectConverter<String>
    {
        /// <see cref="BooleanToObjectConverter{String}.BooleanToObjectConverter"/>
        public BooleanToStringConverter(String trueValue, String falseValue) : base(trueValue, falseValue) { }
    }

    internal class BooleanToCornersConverter : BooleanToObjectConverter<MBCorners>
    {
        /// <see cref="BooleanToObjectConverter{MBCorners}.BooleanToObjectConverter"/>
        public BooleanToCornersConverter(MBCorners trueValue, MBCorners falseValue) : base(trueValue, falseValue) { }
    }

    internal class BooleanToIntegerConverter : BooleanToObjectConverter<Int32>
    {
        /// <see cref="BooleanToObjectConverter{Int32}.BooleanToObjectConverter"/>
        public BooleanToIntegerConverter(Int32 trueValue, Int32 falseValue) : base(trueValue, falseValue) { }
    }

    internal class BooleanToBorderStyleConverter : BooleanToObjectConverter<MBTableViewCellBorderStyle>
    {
        /// <see cref="BooleanToObjectConverter{MBTableViewCellBorderStyle}.BooleanToObjectConverter"/>
        public BooleanToBorderStyleConverter(MBTableViewCellBorderStyle trueValue, MBTableViewCellBorderStyle falseValue) : base(trueValue, falseValue) { }
    }

    internal class BooleanToTextFlowConverter : BooleanToObjectConverter<MBTextFlow>
    {
        /// <see cref="BooleanToObjectConverter{MBTextFlow}.BooleanToObjectConverter"/>
        public BooleanToTextFlowConverter(MBTextFlow trueValue, MBTextFlow falseValue) : base(trueValue, falseValue) { }
    }

    /// <summary>
    /// Maps a Boolean to a chosen pair of Booleans, for example true and false passed as false and
    /// true give an inverting converter.
    /// </summary>
    internal class BooleanToBooleanConverter : BooleanToObjectConverter<Boolean>
    {
        /// <see cref="BooleanToObjectConverter{Boolean}.BooleanToObjectConverter"/>
        public BooleanToBooleanConverter(Boolean trueValue, Boolean falseValue) : base(trueValue, falseValue) { }
    }

    /// <summary>
    /// Selects one of two color palettes; T is limited to reference types in this declaration.
    /// </summary>
    internal class BooleanToPaletteConverter<T> : BooleanToObjectConverter<ColorPalette<T>> where T : class
    {
        /// <see cref="BooleanToObjectConverter{ColorPalette{T}}.BooleanToObjectConverter"/>
        public BooleanToPaletteConverter(ColorPalette<T> trueValue, ColorPalette<T> falseValue) : base(trueValue, falseValue) { }
    }

    internal class BooleanToTextAlignmentConverter : BooleanToObjectConverter<MBTextAlignment>
    {
        /// <see cref="BooleanToObjectConverter{MBTextAlignment}.BooleanToObjectConverter"/>
        public BooleanToTextAlignmentConverter(MBTextAlignment trueValue, MBTextAlignment falseValue) : base(trueValue, falseValue) { }
    }

    internal class BooleanToReturnKeyTypeConverter : BooleanToObjectConverter<MBReturnKeyType>
    {
        /// <see cref="BooleanToObjectConverter{MBReturnKeyType}.BooleanToObjectConverter"/>
        public BooleanToReturnKeyTypeConverter(MBReturnKeyType trueValue, MBReturnKeyType falseValue) : base(trueValue, falseValue) { }
    }

    /// <summary>
    /// Picks a deadline image whose file name carries an hour derived from the deadline; None gives
    /// no image.
    /// </summary>
    internal class DeadlineToImageConverter : IValueConverter
    {
        /// <see cref="IValueConverter.Convert"/>
        public Object Convert(Object value, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Direct unbox to PaymentDeadline, so a null value throws.
            var deadline = (PaymentDeadline)value;
            if (deadline != PaymentDeadline.None)
            {
                var hour = deadline.GetHour();
                // Subtracts 12 from the hour that GetHour returns; for example an hour of 17 gives
                // 5 and the path "Images/bill_deadline_5".
                hour -= 12;
                return new MBImage(String.Format("Images/bill_deadline_{0}", hour));
            }
            return null;
        }

        /// <see cref="IValueConverter.ConvertBack"/>
        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Describes a PIN timeout setting as text; null gives null.
    /// </summary>
    internal class PinTimeoutToStringConverter : IValueConverter
    {
        /// <see cref="IValueConverter.Convert"/>
        public Object Convert(Object value, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            var timeout = (PinTimeout?)value;
            if (timeout != null)
            {
                // FiveSeconds is shown with the immediate label rather than as a minute count.
                if (timeout == PinTimeout.FiveSeconds)
                {
                    return Strings.PinTimeoutImmediate;
                }
                // Every other timeout passes its GetMinutes result as the first format argument of
                // the PinTimeoutMinutes string.
                return string.Format(Strings.PinTimeoutMinutes, timeout.Value.GetMinutes());
            }
            return null;
        }

        /// <see cref="IValueConverter.ConvertBack"/>
        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
        
    #region Share
    
    /// <summary>
    /// Picks the action sheet icon for a share target; the value is unboxed directly, so null
    /// throws.
    /// </summary>
    internal class AppTypeToActionSheetImageConverter : IValueConverter
    {
        /// <see cref="IValueConverter.Convert"/>
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            switch((Dorladex.Apps.AppType)value)
            {
                case Dorladex.Apps.AppType.Email:
                    return new MBImage("Images/action_item_share_email");

                case Dorladex.Apps.AppType.Facebook:
                    return new MBImage("Images/action_item_share_fb");

                case Dorladex.Apps.AppType.Text:
                    return new MBImage("Images/action_item_share_text");
                    
                case Dorladex.Apps.AppType.Twitter:
                    return new MBImage("Images/action_item_share_twit");

                case Dorladex.Apps.AppType.Picker:
                    return new MBImage("Images/action_item_share_more");

                // None and any value without a case here get no icon rather than an exception.
                case Dorladex.Apps.AppType.None:
                default:
                    return null;
            }
        }
       
        /// <see cref="IValueConverter.ConvertBack"/>
        public Object ConvertBack(Object value, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Gives the localized label for a share target, covering the same five app types as the icon
    /// converter above so each one has both an icon and a name.
    /// </summary>
    internal class AppTypeToNameConverter : IValueConverter
    {
        /// <see cref="IValueConverter.Convert"/>
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            switch((Dorladex.Apps.AppType)value)
            {
                case Dorladex.Apps.AppType.Email:
                    return Strings.ShareEmail;

                case Dorladex.Apps.AppType.Facebook:
                    return Strings.ShareFacebook;

                case Dorladex.Apps.AppType.Text:
                    return Strings.ShareText;

                case Dorladex.Apps.AppType.Twitter:
                    return Strings.ShareTwitter;

                case Dorladex.Apps.AppType.Picker:
                    return Strings.ShareMore;

                case Dorladex.Apps.AppType.None:
                default:
                    return null;
            }
        }
       
        /// <see cref="IValueConverter.ConvertBack"/>
        public Object ConvertBack(Object value, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    #endregion

    #region Balance

    /// <summary>
    /// Groups balance types into a handful of icons; unlike most converters here it never returns
    /// null for a valid enum value.
    /// </summary>
    internal class BalanceTypeToImageConverter : IValueConverter
    {
        /// <see cref="IValueConverter.Convert"/>
        public Object Convert(Object value, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Direct unbox, so a null value throws instead of reaching the default icon.
            switch ((BalanceType)value)
            {
                case BalanceType.Checking:
                case BalanceType.CorporateAccessCard:
                case BalanceType.CorporatePurchaseCard:
                case BalanceType.CorporateTravelCard:
                case BalanceType.CustodialAccessCard:
                case BalanceType.CustodialTravelCard:
                case BalanceType.Expense:
                case BalanceType.Credit:
                case BalanceType.Debit:
                    // All card-like and expense types, including Checking, Credit and Debit, share
                    // one card icon.
                    return new MBImage("Images/balance_card");

                case BalanceType.Investment:
                case BalanceType.Securities:
                case BalanceType.Insurance:
                    return new MBImage("Images/balance_document");

                case BalanceType.Health:
                    return new MBImage("Images/balance_health");

                case BalanceType.Paypal:
                case BalanceType.PaypalCredit:
                    return new MBImage("Images/balance_paypal");

                case BalanceType.Savings:
                case BalanceType.Reward:
                    return new MBImage("Images/balance_savings");

                // Any type not listed above, including values added later, falls back to the cash
                // icon.
                default:
                    return new MBImage("Images/balance_cash");
            }
        }
       
        /// <see cref="IValueConverter.ConvertBack"/>
        public Object ConvertBack(Object value, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    #endregion

    #region Settings

    /// <summary>
    /// Picks a table view adorner bar color from two Booleans: values[0] marks an unbound service
    /// and values[1] marks one that needs attention.
    /// </summary>
    internal class ServiceToAdornerBarColorConverter : IMultiValueConverter
    {
        /// <see cref="IValueConverter.Convert"/>
        public Object Convert(Object[] values, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // values[0] is tested first, so an unbound service shows the error color even when
            // values[1] is also true, and values[1] is then not read.
            var unbound = (Boolean)values[0];
            if (unbound)
            {
                return Colors.TableViewAdornerBarError;
            }

            // Only reached when values[0] is false; true here gives the warning color.
            var attention = (Boolean)values[1];
            if (attention)
            {
                return Colors.TableViewAdornerBarWarning;
            }

            // Both flags false means no bar color, using the same Transparent the annotation color
            // converter returns.
            return Colors.Transparent;
        }

        /// <see cref="IValueConverter.ConvertBack"/>
        public Object[] ConvertBack(Object values, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    #endregion
}
