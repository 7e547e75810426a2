/*
 * Normalizes a bound progress value to a double clamped to 0 to 100, using the same rules as
 * ProgressToGridLengthConverter.SafePercentage but returning the number itself instead of a
 * GridLength.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SelnoRix.UI.Converters;

public sealed class SafeProgressValueConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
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

        // NaN would pass through Clamp unchanged and positive infinity would become 100, so both
        // are mapped to 0 first.
        if (double.IsNaN(numericValue) || double.IsInfinity(numericValue))
        {
            return 0d;
        }

        return Math.Clamp(numericValue, 0d, 100d);
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return Binding.DoNothing;
    }
}
