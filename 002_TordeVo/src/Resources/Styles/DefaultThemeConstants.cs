/*
 * Holds one shared string constant for the default theme styles.
 */
namespace TordeVo.Resources.Styles;

public static class DefaultThemeConstants
{
    public const string EmptyValue = "                        ";
}
