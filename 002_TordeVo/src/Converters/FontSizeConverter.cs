/*
 * Shrinks a double font size to 80% when the main display is at most 720 pixels wide, e.g. 20
 * becomes 16; wider displays and non-double values pass through unchanged.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;

namespace TordeVo.Converters
{
    public class FontSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double initialValue)
            {
                if (DeviceDisplay.MainDisplayInfo.Width <= 720)
                    return initialValue * 0.8;

                return initialValue;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported, so converting back throws.
            throw new NotImplementedException();
        }
    }
}
