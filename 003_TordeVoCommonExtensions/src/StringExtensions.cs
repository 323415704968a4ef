using System.Globalization;

namespace TordeVo.Common.Extensions;

public static class StringExtensions
{
    public static bool HasValue(this string? value) => !string.IsNullOrWhiteSpace(value);

    /// <summary>
    /// The text with its first letter in upper case, as "sáb, 10/05" gives "Sáb, 10/05".
    /// </summary>
    public static string ToUpperFirstLetter(this string value) => value.HasValue() ? char.ToUpper(value[0]) + value[1..] : value;

    /// <summary>
    /// A button's name as the dialogs' HTML shows it, in bold.
    /// </summary>
    public static string ToHtmlButtonName(this string value) => $"<b>{value}</b>";

    /// <summary>
    /// Keeps the digits only, as "80.010-000" gives "80010000".
    /// </summary>
    public static string OnlyNumbers(this string value) => new(value.Where(char.IsDigit).ToArray());

    /// <summary>
    /// The text without its accents, as "São Paulo" gives "Sao Paulo".
    /// </summary>
    public static string RemoveDiacritics(this string value) =>
        new string(value.Normalize(System.Text.NormalizationForm.FormD)
            .Where(c => System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.NonSpacingMark)
            .ToArray()).Normalize(System.Text.NormalizationForm.FormC);

    /// <summary>
    /// The text itself, or the fallback when it is blank.
    /// </summary>
    public static string ValueOrDefault(this string? value, string defaultValue = "") => value.HasValue() ? value! : defaultValue;

    /// <summary>
    /// Keeps the last maxLength characters, as "Views.LoginPage" cut to 9 gives "LoginPage"; with
    /// ellipsis the cut is marked by "..." within the same length.
    /// </summary>
    public static string TruncateStart(this string value, int maxLength, bool ellipsis)
    {
        if (value.Length <= maxLength)
            return value;

        return ellipsis ? "..." + value[^(maxLength - 3)..] : value[^maxLength..];
    }

    /// <summary>
    /// Keeps the first maxLength characters, as "Camisa de goleiro" cut to 6 gives "Camisa".
    /// </summary>
    public static string Truncate(this string value, int maxLength) => value.Length <= maxLength ? value : value[..maxLength];

    /// <summary>
    /// An amount in Brazilian reais, as 1234.5 gives "R$ 1.234,50".
    /// </summary>
    public static string ToReais(this decimal value) => value.ToString("C", CultureInfo.GetCultureInfo("pt-BR"));

    public static string ToReais(this double value) => ((decimal)value).ToReais();
}
