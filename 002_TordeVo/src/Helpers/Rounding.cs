namespace TordeVo.Helpers;

public static class Rounding
{
    /// <summary>
    /// The next whole number up, as 2.5 gives 3; a whole number stays.
    /// </summary>
    public static double RoundUp(double value) => Math.Ceiling(value);
}
