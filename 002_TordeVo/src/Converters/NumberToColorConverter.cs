/*
 * Colors a number by its sign. Zero uses the foreground color, positive numbers are green and
 * negative numbers red, or the reverse when Invert is set. The two subclasses fix Invert in their
 * constructors, so each can be declared in XAML without setting a property.
 */
using System;
using System.Globalization;
using TordeVo.AppConfig;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace TordeVo.Converters
{
    public class NumberToColorConverter : IValueConverter
    {
        public bool Invert { get; set; }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only int, decimal and double are recognised; any other type, including null or long,
            // falls through to the foreground color below.
            switch (value)
            {
                case int intValue:
                    if (intValue == 0) return PrisaviaSettings.AppColors.ForegroundColor;
                    if (intValue > 0) return Invert ? PrisaviaSettings.AppColors.PrisaviaRed : PrisaviaSettings.AppColors.PrisaviaGreenDark;
                    // For -3, Invert false gives PrisaviaRed and Invert true gives
                    // PrisaviaGreenDark.
                    if (intValue < 0) return Invert ? PrisaviaSettings.AppColors.PrisaviaGreenDark : PrisaviaSettings.AppColors.PrisaviaRed;
                    break;
                case decimal decimalValue:
                    if (decimalValue == 0) return PrisaviaSettings.AppColors.ForegroundColor;
                    if (decimalValue > 0) return Invert ? PrisaviaSettings.AppColors.PrisaviaRed : PrisaviaSettings.AppColors.PrisaviaGreenDark;
                    if (decimalValue < 0) return Invert ? PrisaviaSettings.AppColors.PrisaviaGreenDark : PrisaviaSettings.AppColors.PrisaviaRed;
                    break;
                case double doubleValue:
                    if (doubleValue == 0) return PrisaviaSettings.AppColors.ForegroundColor;
                    if (doubleValue > 0) return Invert ? PrisaviaSettings.AppColors.PrisaviaRed : PrisaviaSettings.AppColors.PrisaviaGreenDark;
                    // A double NaN fails all three comparisons, so it also gets the foreground
                    // color.
                    if (doubleValue < 0) return Invert ? PrisaviaSettings.AppColors.PrisaviaGreenDark : PrisaviaSettings.AppColors.PrisaviaRed;
                    break;
            }
            return PrisaviaSettings.AppColors.ForegroundColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }

    /// <summary>
    /// Colors positive numbers red and negative numbers green.
    /// </summary>
    public class NumberToColorRedPositiveConverter : NumberToColorConverter
    {
        public NumberToColorRedPositiveConverter() => Invert = true;
    }

    /// <summary>
    /// Colors positive numbers green, which matches the base class's default behaviour.
    /// </summary>
    public class NumberToColorGreenPositiveConverter : NumberToColorConverter
    {
        public NumberToColorGreenPositiveConverter() => Invert = false;
    }
}
