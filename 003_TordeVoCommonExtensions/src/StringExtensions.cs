namespace TordeVo.Common.Extensions;

public static class StringExtensions
{
    public static bool HasValue(this string? value) => !string.IsNullOrWhiteSpace(value);

    /// <summary>
    /// Keeps the digits only, as "80.010-000" gives "80010000".
    /// </summary>
    public static string OnlyNumbers(this string value) => new(value.Where(char.IsDigit).ToArray());
}
