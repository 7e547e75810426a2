/*
 * Turns a progress value into a star-sized GridLength, so a column's width can follow a 0 to 100
 * percentage.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SelnoRix.UI.Converters;

public sealed class ProgressToGridLengthConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return new GridLength(SafePercentage(value, culture), GridUnitType.Star);
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return Binding.DoNothing;
    }

    internal static double SafePercentage(object? value, CultureInfo culture)
    {
        // Numeric types are widened to double and strings are parsed with the binding culture;
        // anything else, including null or unparsable text, counts as 0.
        double numericValue = value switch
        {
            int int32 => int32,
            long int64 => int64,
            float single => single,
            double real => real,
            decimal currency => (double)currency,
            string text when double.TryParse(text, NumberStyles.Float, culture, out double parsed) => parsed,
            _ => 0d
        };

        if (double.IsNaN(numericValue) || double.IsInfinity(numericValue))
        {
            return 0d;
        }

        // For example, 150 gives 100, -3 gives 0 and 42.5 stays 42.5.
        return Math.Clamp(numericValue, 0d, 100d);
    }
}
