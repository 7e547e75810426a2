/*
 * Negates a bool in both binding directions; null or any non-bool value becomes false, not true.
 */
using System.Globalization;
using System.Windows.Data;

namespace SelnoRix.UI.Converters;

public sealed class InverseBooleanConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value is bool flag && !flag;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value is bool flag && !flag;
    }
}
