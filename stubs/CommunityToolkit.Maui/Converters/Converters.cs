// Stand-in for CommunityToolkit.Maui's converters (only the ones the app uses). Each can also be written as a
// markup extension ({toolkit:IsNullConverter}), as in the toolkit.
using System.Globalization;

namespace CommunityToolkit.Maui.Converters;

public enum LayoutState { None, Loading, Success, Error, Empty }

public abstract class BaseConverterOneWay : IValueConverter, IMarkupExtension
{
    public abstract object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture);

    public virtual object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();

    public object ProvideValue(IServiceProvider serviceProvider) => this;
}

public class IsNullConverter : BaseConverterOneWay
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is null;
}

public class IsNotNullConverter : BaseConverterOneWay
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is not null;
}

public class IsStringNullOrEmptyConverter : BaseConverterOneWay
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => string.IsNullOrEmpty(value as string);
}

public class IsStringNotNullOrEmptyConverter : BaseConverterOneWay
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => !string.IsNullOrEmpty(value as string);
}

public class InvertedBoolConverter : BaseConverterOneWay
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is not true;

    public override object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => value is not true;
}

/// <summary>
/// ConvertBack throws NotSupportedException here. The toolkit's BoolToObjectConverter converts
/// back, giving true for TrueObject and false for FalseObject.
/// </summary>
public class BoolToObjectConverter : BaseConverterOneWay
{
    public object? TrueObject { get; set; }
    public object? FalseObject { get; set; }

    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is true ? TrueObject : FalseObject;
}

/// <summary>Converts with the function it is given.</summary>
public class FuncConverter<TFrom, TTo>(Func<TFrom, TTo> convert) : BaseConverterOneWay
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is TFrom from ? convert(from) : default(TTo);
}
