/*
 * Nineteen named string constants, each a distinct single uppercase letter from A to S in
 * declaration order, let callers refer to a character by name instead of by its literal.
 */
namespace TordeVo.Resources.Fonts;

internal static class PrisaviaIcons
{
    /// <summary>
    /// Letters run consecutively without gaps or repeats, so each letter belongs to exactly one
    /// name.
    /// </summary>
    public const string PinGps = "A";
    public const string ModernLupa = "B";
    public const string Clock = "C";
    public const string PinGpsDot = "D";
    public const string Close = "E";
    public const string MaleSymbol = "F";
    public const string FemaleSymbol = "G";
    public const string BrasilFlag = "H";
    public const string ArgentinaFlag = "I";
    public const string Dollar = "J";
    public const string Cashback = "K";
    public const string ClockStroke = "L";
    public const string File = "M";
    public const string CreditCard = "N";
    public const string Colon = "O";
    public const string Bell = "P";
    public const string Chat = "Q";
    public const string User = "R";
    /// <summary>
    /// Menu holds the last letter used, S.
    /// </summary>
    public const string Menu = "S";
}
