/*
 * Turns a bound value into a Visibility by a rule chosen per binding: a converter parameter, when
 * present, must be a boxed Option, and otherwise the Option property is used. Convert dispatches
 * through a switch to public helpers. Each helper handles one kind of input (bool, string,
 * counter, null or Visibility) and takes the visibility to use for the off case. ConvertBack
 * chooses the option more loosely, also accepting an enum name as text, and returns a value only
 * for the bool-based options.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AlbeLix.Converter
{
    [ValueConversion(typeof(object), typeof(Visibility))]
    public class VisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Consulted only when the parameter is null. If both are null, Option.Value throws
        /// InvalidOperationException.
        /// </summary>
        public Option? Option { get; set; }

        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            Option option;

            if (parameter != null)
            {
                // A ConverterParameter written as plain text, such as ToBoolHidden, arrives as a
                // string and throws InvalidCastException here. ConvertBack, by contrast, parses
                // such names.
                option = (Option) parameter;
            }
            else
            {
                option = Option.Value;
            }

            switch (option)
            {
                case AlbeLix.Converter.Option.ToBoolHidden:
                    return ConvertToBool(value, Visibility.Hidden);
                case AlbeLix.Converter.Option.ToBoolCollapsed:
                    return ConvertToBool(value, Visibility.Collapsed);
                case AlbeLix.Converter.Option.ToInverseBoolHidden:
                    return ConvertToInverseBool(value, Visibility.Hidden);
                case AlbeLix.Converter.Option.ToInverseBoolCollapsed:
                    return ConvertToInverseBool(value, Visibility.Collapsed);
                case AlbeLix.Converter.Option.ToCounterToNullHidden:
                    return ConvertToCounterToNull(value, Visibility.Hidden, Visibility.Visible);
                case AlbeLix.Converter.Option.ToCounterToNullCollapsed:
                    return ConvertToCounterToNull(value, Visibility.Collapsed, Visibility.Visible);
                case AlbeLix.Converter.Option.ToCounterToNullVisible:
                    return ConvertToCounterToNull(value, Visibility.Visible, Visibility.Collapsed);
                case AlbeLix.Converter.Option.ToNullHidden:
                    return ConvertToNull(value, Visibility.Hidden);
                case AlbeLix.Converter.Option.ToNullCollapsed:
                    return ConvertToNull(value, Visibility.Collapsed);
                case AlbeLix.Converter.Option.ToNullVisible:
                    // Null gives Visible and any other value gives Hidden; the next case uses
                    // Collapsed instead.
                    return ConvertToNullVisible(value, Visibility.Hidden);
                case AlbeLix.Converter.Option.ToNullVisibleElseCollapsed:
                    return ConvertToNullVisible(value, Visibility.Collapsed);
                case AlbeLix.Converter.Option.ToNullOrEmptyHidden:
                    return ConvertToNullOrEmpty(value, Visibility.Hidden);
                case AlbeLix.Converter.Option.ToNullOrEmptyCollapsed:
                    return ConvertToNullOrEmpty(value, Visibility.Collapsed);
                case AlbeLix.Converter.Option.ToNullOrWhitespaceHidden:
                    return ConvertToNullOrWhiteSpace(value, Visibility.Hidden);
                case AlbeLix.Converter.Option.ToNullOrWhitespaceCollapsed:
                    return ConvertToNullOrWhiteSpace(value, Visibility.Collapsed);
                case AlbeLix.Converter.Option.ToInverseNullOrWhitespaceHidden:
                    // The inner call gives Hidden for null, empty or whitespace text and Visible
                    // otherwise, and the outer call flips it. So "  " ends as Visible and "abc"
                    // ends as Hidden.
                    return ConvertToInverseVisibility(ConvertToNullOrWhiteSpace(value, Visibility.Hidden),
                        Visibility.Hidden);
                case AlbeLix.Converter.Option.ToInverseNullOrWhitespaceCollapsed:
                    return ConvertToInverseVisibility(ConvertToNullOrWhiteSpace(value, Visibility.Collapsed),
                        Visibility.Collapsed);
                case AlbeLix.Converter.Option.ToInverseVisibilityHidden:
                    return ConvertToInverseVisibility(value, Visibility.Hidden);
                case AlbeLix.Converter.Option.ToInverseVisibilityCollapsed:
                    return ConvertToInverseVisibility(value, Visibility.Collapsed);
                case AlbeLix.Converter.Option.ToCounterToOne:
                    // A count of exactly 1 gives Visible; any other count gives Collapsed.
                    return ConvertToCounterToNull(value, Visibility.Visible, Visibility.Collapsed, 1);
                case AlbeLix.Converter.Option.ToCounterToOneOrHigher:
                    return ConvertToNumberOrHigher(value, 1);
                case AlbeLix.Converter.Option.ToCounterToTwoOrHigher:
                    return ConvertToNumberOrHigher(value, 2);
                // Every declared member has a case above, so only a value outside the declared
                // members, such as an int cast to Option, reaches here.
                default:
                    throw new NotImplementedException();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            Option option;

            // The parameter is a boxed Option, as in Convert, or the enum name, e.g. "ToBoolHidden";
            // if it is neither, the Option property is used.
            if (parameter is Option parameterOption)
            {
                option = parameterOption;
            }
            else if (!Enum.TryParse(parameter as string, out option))
            {
                // Reached when the parameter is neither a boxed Option nor text that TryParse
                // accepts, and that includes null. If the Option property is also null, an
                // ArgumentException is thrown.
                option = Option ?? throw new ArgumentException(parameter?.GetType() + @" is WRONG!",
                    nameof(parameter));
            }

            // Only the four bool options return a value; the counter and null options call helpers
            // that throw NotImplementedException. TryParse is case-sensitive but also accepts
            // numeric text: "3" selects ToInverseBoolCollapsed, while "99" matches no member and
            // lands in the default.
            switch (option)
            {
                case AlbeLix.Converter.Option.ToBoolHidden:
                    return ConvertBackToBool(value);
                case AlbeLix.Converter.Option.ToBoolCollapsed:
                    return ConvertBackToBool(value);
                case AlbeLix.Converter.Option.ToInverseBoolHidden:
                    return ConvertBackToInverseBool(value);
                case AlbeLix.Converter.Option.ToInverseBoolCollapsed:
                    return ConvertBackToInverseBool(value);
                case AlbeLix.Converter.Option.ToCounterToNullHidden:
                    return ConvertBackToCounterToNull(value);
                case AlbeLix.Converter.Option.ToCounterToNullCollapsed:
                    return ConvertBackToCounterToNull(value);
                case AlbeLix.Converter.Option.ToCounterToNullVisible:
                    return ConvertBackToCounterToNull(value);
                case AlbeLix.Converter.Option.ToNullHidden:
                    return ConvertBackToNull(value);
                case AlbeLix.Converter.Option.ToNullCollapsed:
                    return ConvertBackToNull(value);
                case AlbeLix.Converter.Option.ToCounterToOne:
                    return ConvertBackToCounterToNull(value);
                case AlbeLix.Converter.Option.ToCounterToOneOrHigher:
                    return ConvertBackToNumberOrHigher(value);
                case AlbeLix.Converter.Option.ToCounterToTwoOrHigher:
                    return ConvertBackToNumberOrHigher(value);
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The value must be a boxed Visibility. Hidden or Collapsed gives Visible, and Visible
        /// gives the supplied visibility.
        /// </summary>
        public object ConvertToInverseVisibility(object value, Visibility visibility)
        {
            var visibilityValue = (Visibility) value;

            return visibilityValue == Visibility.Collapsed || visibilityValue == Visibility.Hidden
                ? Visibility.Visible
                : visibility;
        }

        public object ConvertBackFromInverseVisibility(object value)
        {
            throw new NotImplementedException();
        }

        public object ConvertToNullOrEmpty(object value, Visibility visibility)
        {
            // Non-string values, such as an int, count as empty because the as-cast yields null.
            return string.IsNullOrEmpty(value as string) ? visibility : Visibility.Visible;
        }

        public object ConvertBackToNullOrEmpty(object value)
        {
            throw new NotImplementedException();
        }

        public object ConvertToNullOrWhiteSpace(object value, Visibility visibility)
        {
            // Whitespace-only text is treated like null and gives the supplied visibility.
            return string.IsNullOrWhiteSpace(value as string) ? visibility : Visibility.Visible;
        }

        public object ConvertBackToNullOrWhiteSpace(object value)
        {
            throw new NotImplementedException();
        }

        public object ConvertToBool(object value, Visibility visibility)
        {
            // The value must be a boxed bool; null throws NullReferenceException on unboxing.
            return (bool) value ? Visibility.Visible : visibility;
        }

        public object ConvertBackToBool(object value)
        {
            // Hidden and Collapsed both map back to false, so true to Visible and false to Hidden
            // both round-trip for ToBoolHidden.
            return (Visibility) value == Visibility.Visible;
        }

        public object ConvertToInverseBool(object value, Visibility visibility)
        {
            return (bool) value ? visibility : Visibility.Visible;
        }

        public object ConvertBackToInverseBool(object value)
        {
            // Any state other than Visible reads back as true.
            return (Visibility) value != Visibility.Visible;
        }

        /// <summary>
        /// Compares the count with number, which is 0 unless given, and returns ifNull on a match.
        /// A boxed double can only be unboxed as a double, hence the separate branch; other numeric
        /// types such as long throw InvalidCastException. Example: 0.0 gives ifNull, and 2.5 gives
        /// visibility.
        /// </summary>
        public Visibility ConvertToCounterToNull(object value, Visibility ifNull,
            Visibility visibility, int number = 0)
        {
            if (value is double)
            {
                return (double) value == number ? ifNull : visibility;
            }

            return (int) value == number ? ifNull : visibility;
        }

        public object ConvertBackToCounterToNull(object value)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Example with number 2: int 3 gives Visible and double 1.5 gives Collapsed. The value
        /// must be a boxed int or double.
        /// </summary>
        public Visibility ConvertToNumberOrHigher(object value, int number)
        {
            if (value is double)
            {
                return (double) value >= number ? Visibility.Visible : Visibility.Collapsed;
            }

            return (int) value >= number ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBackToNumberOrHigher(object value)
        {
            throw new NotImplementedException();
        }

        public object ConvertToNull(object value, Visibility visibility)
        {
            // Any non-null value, even an empty string, counts as present.
            return value == null ? visibility : Visibility.Visible;
        }

        public object ConvertToNullVisible(object value, Visibility visibility)
        {
            // Opposite of ConvertToNull: null gives Visible, and anything else gives the supplied
            // visibility.
            return value != null ? visibility : Visibility.Visible;
        }

        public object ConvertBackToNull(object value)
        {
            throw new NotImplementedException();
        }
    }
}
