/*
 * A XAML markup extension that supplies a currency symbol chosen from the current UI language when
 * the markup is evaluated.
 */
using Microsoft.Maui.Controls.Xaml;
using System;
using System.Globalization;

namespace TordeVo.Extensions;

public class CurrencySymbolExtension : IMarkupExtension<string>
{
    public string DefaultSymbol { get; set; } = "R$";

    public string ProvideValue(IServiceProvider serviceProvider)
    {
        // Detecta o cultura atual
        var culture = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

        // Only the two-letter language is compared, so every Spanish culture gets "$" and every
        // Portuguese one "R$". For example, "en" gets DefaultSymbol.
        return culture switch
        {
            "es" => "$",     // Argentina / Espanhol
            "pt" => "R$",    // Brasil / Português
            _ => DefaultSymbol
        };
    }

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        => ProvideValue(serviceProvider);
}
