using TordeVo.Strategy.Interfaces;

namespace TordeVo.Validators;

public class ArgentinaPhoneValidator : IPhoneValidatorStrategy
{
    /// <summary>
    /// A null phone counts as no digits and is invalid.
    /// </summary>
    public bool IsValid(string phone)
    {
        var digits = new string(phone?.Where(char.IsDigit).ToArray() ?? Array.Empty<char>());

        // Drops one leading trunk 0, then the first "15" found in a 12-digit rest. Example: "011 15 1234-5678"
        // becomes 1112345678, which has 10 digits and passes.
        if (digits.StartsWith("0") && digits.Length > 1) digits = digits[1..];
        var index = digits.IndexOf("15", StringComparison.Ordinal);

        if (digits.Length == 12 && index >= 0) digits = digits.Remove(index, 2);

        return digits.Length == 10;
    }
}
