using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Metadata;

namespace Welletec.Avalonia;

/// <summary>True for a string that is neither null nor empty.</summary>
public class IsNotEmptyStringConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        !string.IsNullOrEmpty(value as string);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}

/// <summary>One case of a <see cref="SwitchConverter"/>: the value given for a bound value equal to Key.</summary>
public class Case
{
    public object Key { get; set; }

    public object Value { get; set; }
}

/// <summary>Gives the Value of the first case whose Key equals the bound value, else Default.</summary>
public class SwitchConverter : IValueConverter
{
    [Content]
    public List<Case> Cases { get; } = new();

    public object Default { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        foreach (var item in Cases)
        {
            if (Equals(item.Key, value))
                return item.Value;
        }
        return Default;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
