using TordeVo.Strategy.Interfaces;

namespace TordeVo.Validators;

/// <summary>
/// Accepts exactly 11 digits, ignoring non-digits, whose third digit is 9; null input has no digits
/// and fails.
/// </summary>
public class BrazilPhoneValidator : IPhoneValidatorStrategy
{
    public bool IsValid(string phone)
    {
        var digits = new string(phone?.Where(char.IsDigit).ToArray() ?? Array.Empty<char>());
        return digits.Length == 11 &&
               digits[2] == '9';
    }
}
