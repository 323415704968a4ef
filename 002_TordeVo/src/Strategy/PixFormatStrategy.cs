using System.Linq;
using System.Text.RegularExpressions;
using TordeVo.Strategy.Interfaces;

namespace TordeVo.Strategy;

/// <summary>
/// Accepts a Pix key that is an e-mail, a CPF with correct check digits, or a phone number of 10 or
/// 11 digits. Only CPFs and phones are reformatted; anything else is returned unchanged. CPF is
/// tested before phone, so 11 digits with valid check digits are laid out as a CPF, and other
/// 11-digit strings as a mobile phone.
/// </summary>
public class PixFormatStrategy : IEntryFormatStrategy
{
    public bool IsValid(string text)
    {
        string digits = new string(text.Where(char.IsDigit).ToArray());
        
        // The e-mail pattern runs on the raw text, and the other two checks run on the extracted
        // digits.
        return IsValidEmail(text) || IsValidCPF(digits) || IsValidPhone(digits);
    }

    public string Format(string text)
    {
        string digits = new string(text.Where(char.IsDigit).ToArray());

        if (IsValidCPF(digits))
            return FormatCPF(digits);
        if (IsValidPhone(digits))
            return FormatPhone(digits);

        return text;
    }

    private bool IsValidEmail(string email)
    {
        Regex emailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        return emailRegex.IsMatch(email);
    }

    /// <summary>
    /// The first check digit uses weights 10 to 2 over nine digits, and the second uses weights 11
    /// to 2 over ten; a remainder below 2 gives 0, otherwise 11 minus the remainder. Example: for
    /// 111444777 the sum is 162, and 162 % 11 = 8 gives 3; with the 3 appended the sum is 204, and
    /// 204 % 11 = 6 gives 5, so "11144477735" passes.
    /// </summary>
    private bool IsValidCPF(string cpf)
    {
        if (cpf.Length != 11)
            return false;

        string number = cpf.Substring(0, 9);
        int sum = 0;
        
        for (int i = 0; i < 9; i++)
            sum += int.Parse(number[i].ToString()) * (10 - i);

        int remainder = sum % 11;
        if (remainder < 2)
            remainder = 0;
        else
            remainder = 11 - remainder;

        string digit = remainder.ToString();
        number += digit;

        sum = 0;
        
        for (int i = 0; i < 10; i++)
            sum += int.Parse(number[i].ToString()) * (11 - i);

        remainder = sum % 11;
        if (remainder < 2)
            remainder = 0;
        else
            remainder = 11 - remainder;

        digit += remainder.ToString();

        return cpf.EndsWith(digit);
    }

    private bool IsValidPhone(string phone)
    {
        return phone.Length is 10 or 11;
    }

    private string FormatCPF(string cpf)
    {
        cpf = new string(cpf.Where(char.IsDigit).ToArray());
        // Padding to 11 places keeps leading zeros: "01234567890" becomes "012.345.678-90".
        return Convert.ToUInt64(cpf).ToString(@"000\.000\.000\-00");
    }

    private string FormatPhone(string phone)
    {
        phone = new string(phone.Where(char.IsDigit).ToArray());
        return phone.Length switch
        {
            10 => Convert.ToUInt64(phone).ToString(@"\(00\) 0000\-0000"),
            11 => Convert.ToUInt64(phone).ToString(@"\(00\) 00000\-0000"),
            _  => phone
        };
    }
}
