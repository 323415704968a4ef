namespace TordeVo.Common.Extensions;

public static class NumberExtensions
{
    /// <summary>
    /// Whether the number differs from the value; a missing number differs from every value.
    /// </summary>
    public static bool IsNot(this double? value, double other) => value != other;
}
