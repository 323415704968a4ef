/*
 * Builds a FormattedString from a ValueVariation and a message template given in the converter
 * parameter. Each bracket token becomes a colored, styled span, and all other text becomes a plain
 * styled span. The numbers are first rendered to strings and colors once per call, and then a
 * regex walks the template in order. Spans take their styles from application resources by key.
 * Values that are not a ValueVariation pass through unchanged, and ConvertBack returns its input.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using TordeVo.AppConfig;
using TordeVo.Extensions;
using TordeVo.ViewModels.User;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace TordeVo.Converters
{
    // A message will be formated accodingly
    // ! => Swapped coloration
    // [current] => The current metric value
    // [previous] => The previous period metric value
    // [variation] => The absolute variation between current and period
    // [variation%] => Percentage variation between current and period
    // [reference] => The reference value
    public class NumberToSpansConverter : IValueConverter
    {
        public bool Invert { get; set; }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ValueVariation valueVariation)
            {
                var cur = "";
                var prev = "";
                var var = "";
                var diff = "";
                var fallback = "";

                // This custom numeric format has positive;negative;zero sections. The negative
                // section prints the absolute value, so its literal '-' supplies the sign, and '%'
                // multiplies by 100. For example, 0.12 gives "▲ +12%", -0.05 gives "▼ -5%" and 0
                // gives "= 0%".
                var formatVariation = "▲ +#0%;▼ -#0%;= #0%";
                // Differences keep two decimals only for decimal variations, e.g. 3.5 gives "▲
                // +3.50"; int and double variations are rounded to whole numbers, so a double
                // difference of 2.4 gives "▲ +2".
                var formatDifference = valueVariation is ValueVariation<decimal> ? "▲ +#0.00;▼ -#0.00;= #0.00" : "▲ +#0;▼ -#0;= #0";

                // Every color starts as the foreground color. That is what remains if the
                // variation matches none of the three typed cases below, in which case all texts
                // also stay empty.
                var currentColor = PrisaviaSettings.AppColors.ForegroundColor;
                var previousColor = PrisaviaSettings.AppColors.ForegroundColor;
                var diferenceColor = PrisaviaSettings.AppColors.ForegroundColor;
                var variationColor = PrisaviaSettings.AppColors.ForegroundColor;

                // Chooses a color from a number's sign in the same way as NumberToColorConverter,
                // with one difference: with inversion on, zero is green unless isDiff is set, in
                // which case zero stays the foreground color. Any non-numeric or unmatched value,
                // including null, gets the foreground color.
                Func<object, bool, bool, Color> getColor = (vt, invert, isDiff) =>
                {
                    switch (vt)
                    {
                        case int intValue:
                            if (intValue == 0) return invert && !isDiff ? PrisaviaSettings.AppColors.PrisaviaGreenDark : PrisaviaSettings.AppColors.ForegroundColor;
                            if (intValue > 0) return invert ? PrisaviaSettings.AppColors.PrisaviaRed : PrisaviaSettings.AppColors.PrisaviaGreenDark;
                            if (intValue < 0) return invert ? PrisaviaSettings.AppColors.PrisaviaGreenDark : PrisaviaSettings.AppColors.PrisaviaRed;
                            break;
                        case decimal decimalValue:
                            if (decimalValue == 0) return invert && !isDiff ? PrisaviaSettings.AppColors.PrisaviaGreenDark : PrisaviaSettings.AppColors.ForegroundColor;
                            if (decimalValue > 0) return invert ? PrisaviaSettings.AppColors.PrisaviaRed : PrisaviaSettings.AppColors.PrisaviaGreenDark;
                            if (decimalValue < 0) return invert ? PrisaviaSettings.AppColors.PrisaviaGreenDark : PrisaviaSettings.AppColors.PrisaviaRed;
                            break;
                        case double doubleValue:
                            if (doubleValue == 0) return invert && !isDiff ? PrisaviaSettings.AppColors.PrisaviaGreenDark : PrisaviaSettings.AppColors.ForegroundColor;
                            if (doubleValue > 0) return invert ? PrisaviaSettings.AppColors.PrisaviaRed : PrisaviaSettings.AppColors.PrisaviaGreenDark;
                            if (doubleValue < 0) return invert ? PrisaviaSettings.AppColors.PrisaviaGreenDark : PrisaviaSettings.AppColors.PrisaviaRed;
                            break;
                    }
                    return PrisaviaSettings.AppColors.ForegroundColor;
                };

                // Without a parameter, a default template is used that shows the current value,
                // the previous value and the difference.
                var messageFormat = parameter?.ToString() ?? "Atual: [current] Anterior: [previous] Variação: [variation]";

                // A leading '!' inverts the colors for this call, and all leading '!' characters
                // are stripped before parsing; e.g. "![current]" colors a positive current value
                // red.
                var invertParameter = messageFormat.StartsWith('!');
                var message = messageFormat.TrimStart('!');

                switch (valueVariation)
                {
                    case ValueVariation<int> intVariation:
                        // Int values use their plain ToString, while the double case below formats
                        // with two decimals and the decimal case with the current culture's
                        // currency format.
                        cur = intVariation.Current.ToString();
                        prev = intVariation.Previous.ToString();
                        var = intVariation.Variation.ToString(formatVariation);
                        diff = intVariation.Difference.ToString(formatDifference);
                        fallback = intVariation.Reference?.ToString();
                        // Difference is colored as a difference, so zero stays neutral even when
                        // the colors are inverted.
                        diferenceColor = getColor(intVariation.Difference, invertParameter, true);
                        currentColor = getColor(intVariation.Current, invertParameter, false);
                        previousColor = getColor(intVariation.Previous, invertParameter, false);
                        variationColor = getColor(intVariation.Variation, invertParameter, false);
                        break;
                    case ValueVariation<double> doubleVariation:
                        cur = ((double)doubleVariation.Current).ToString("0.00");
                        prev = ((double?)doubleVariation.Previous)?.ToString("0.00");
                        var = ((double)doubleVariation.Variation).ToString(formatVariation);
                        diff = ((double)doubleVariation.Difference).ToString(formatDifference);
                        fallback = ((double?)doubleVariation.Reference)?.ToString();
                        diferenceColor = getColor(doubleVariation.Difference, invertParameter, true);
                        previousColor = getColor(doubleVariation.Previous, invertParameter, false);
                        currentColor = getColor(doubleVariation.Current, invertParameter, false);
                        variationColor = getColor(doubleVariation.Variation, invertParameter, false);
                        break;
                    case ValueVariation<decimal> decimalVariation:
                        cur = decimalVariation.Current.ToString("C2");
                        prev = ((decimal?)decimalVariation.Previous)?.ToString("C2");
                        var = ((double)decimalVariation.Variation).ToString(formatVariation);
                        diff = ((decimal)decimalVariation.Difference).ToString(formatDifference);
                        fallback = ((decimal?)decimalVariation.Reference)?.ToString();
                        diferenceColor = getColor(decimalVariation.Difference, invertParameter, true);
                        previousColor = getColor(decimalVariation.Previous, invertParameter, false);
                        currentColor = getColor(decimalVariation.Current, invertParameter, false);
                        variationColor = getColor(decimalVariation.Variation, invertParameter, false);
                        break;
                }

                // Group 1 captures a bracket token's name and group 2 a run of literal text; e.g.
                // "Now [current]!" yields "Now ", "current" and "!" in that order.
                var pattern = @"\[([^]]*)\]|([^[]+)";
                var matches = Regex.Matches(message, pattern);
                FormattedString fs = null;

                // An empty template has no matches, so fs stays null and the converter returns
                // null.
                if (matches.Any())
                {
                    fs = new FormattedString();
                }

                foreach (Match match in matches)
                {
                    if (match.Groups[1].Success)
                    {
                        Style style = default;

                        // Token names are matched exactly and case-sensitively; an unknown token
                        // such as "[Current]" adds no span, so its text is dropped.
                        switch (match.Groups[1].Value)
                        {
                            case "current":
                                style = Application.Current.Resources.GetResource<Style>("ValueVariationCurrentValueStyle");
                                fs.Spans.Add(new Span { Text = cur, TextColor = currentColor, Style = style });
                                break;
                            case "previous":
                                style = Application.Current.Resources.GetResource<Style>("ValueVariationPreviousValueStyle");
                                fs.Spans.Add(new Span { Text = prev, TextColor = previousColor, Style = style });
                                break;
                            // [variation] renders the Difference value with its own color, while
                            // [variation%] renders Variation; both tokens share one style.
                            case "variation":
                                style = Application.Current.Resources.GetResource<Style>("ValueVariationVariationStyle");
                                fs.Spans.Add(new Span { Text = diff, TextColor = diferenceColor, Style = style });
                                break;
                            case "variation%":
                                style = Application.Current.Resources.GetResource<Style>("ValueVariationVariationStyle");
                                fs.Spans.Add(new Span { Text = var, TextColor = variationColor, Style = style });
                                break;
                            case "reference":
                                style = Application.Current.Resources.GetResource<Style>("ValueVariationReferenceValueStyle");
                                // The reference span sets no TextColor, so only its style can give
                                // it a color.
                                fs.Spans.Add(new Span { Text = fallback, Style = style });
                                break;
                        }
                    }
                    else if (match.Groups[2].Success)
                    {
                        // Literal text between tokens keeps its spacing and gets the shared text
                        // style with no explicit color.
                        var style = Application.Current.Resources.GetResource<Style>("ValueVariationTextStyle");
                        fs.Spans.Add(new Span { Text = match.Groups[2].Value, Style = style });
                    }
                }

                return fs;
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
