/*
 * Maps a bool binding to a text decoration: true leaves the text plain and false strikes it
 * through, while ConvertBack returns its input unchanged.
 */
using System;
using System.Globalization;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace TordeVo.Converters
{
    public class BoolToTextDecorationConverter : IValueConverter
    {
        public BoolToTextDecorationConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                bool value1 = (bool)value;
                
                if (value1)
                    return TextDecorations.None;
                else
                    return TextDecorations.Strikethrough;
            }
            // Null and non-bool values fall back to no decoration, the same as true.
            return TextDecorations.None;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
