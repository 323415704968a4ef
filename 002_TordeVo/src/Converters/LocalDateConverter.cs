/*
 * Adjusts a bound DateTime for display. It is returned as is when the current user has a default
 * address, and otherwise it goes through FromUtcToLocalApiTime. Any exception is reported to
 * analytics, and the original value is returned instead.
 */
using System;
using System.Globalization;
using PrisaVia.Extensions;
using TordeVo.AppConfig;
using TordeVo.Extensions;
using TordeVo.Services;
using Microsoft.Maui.Controls;

namespace TordeVo.Converters
{
    public class LocalDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string position = "-";
            try
            {
                switch (value)
                {
                    case DateTime:
                        var date = (DateTime)value;
                        // The input is captured before converting so that the analytics event
                        // records the value that failed, along with the user's time zone id.
                        position = date.ToString();
                        if (PrisaviaSettings.User.Current.HasDefaultAddress)
                        {
                            return date;
                        }
                        return date.FromUtcToLocalApiTime();
                    default:
                        // Non-DateTime values, including null, are returned untouched.
                        position = value?.ToString() ?? "null";
                        break;
                }
            }
            catch (Exception e) 
            { 
                AnalyticsService.Instance.TrackException(e, ("Value", position), ("TimeZone", PrisaviaSettings.User.TimeZoneId ?? "-"));
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
