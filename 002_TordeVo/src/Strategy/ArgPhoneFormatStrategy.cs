/*
 * Checks and formats Argentine phone input for an entry field. Both methods keep only the digits
 * and apply one normalisation: drop one leading 0, then remove the first "15" only when 12 digits
 * remain, and require 10 digits. Format runs that check on a copy but lays out the raw digits, so
 * a trunk 0 and a "15" stay in the output.
 */
using System.Linq;
using TordeVo.Strategy.Interfaces;

namespace TordeVo.Strategy;

public class ArgPhoneFormatStrategy : IEntryFormatStrategy
{
    /// <summary>
    /// Same normalisation as ArgentinaPhoneValidator: drop a leading 0 and the first "15" of a
    /// 12-digit rest, then require 10 digits.
    /// </summary>
    public bool IsValid(string text)
    {
        var digits = ExtractDigits(text);
        if (digits.StartsWith("0") && digits.Length > 1) digits = digits[1..];
        var index = digits.IndexOf("15", StringComparison.Ordinal);

        if (digits.Length == 12 && index >= 0) digits = digits.Remove(index, 2);

        return digits.Length == 10;
    }

    public string Format(string text)
    {
        var digits = ExtractDigits(text);
        var temp = digits;
        if (temp.StartsWith("0") && temp.Length > 1) temp = temp[1..];
        var index = temp.IndexOf("15", StringComparison.Ordinal);

        if (temp.Length == 12 && index >= 0) temp = temp.Remove(index, 2);
        // Input that fails the check is returned exactly as typed, with its non-digits kept.
        if (temp.Length != 10) return text;

        return FormatArgPhone(digits);
    }

    // Apenas formatação, sem validação rígida de DDD:
    private string FormatArgPhone(string originalDigits)
    {
        
        bool isAreaCodeZero = originalDigits.StartsWith("0");
        int index = originalDigits.IndexOf("15", StringComparison.Ordinal);

        // Example: "0111512345678" has "15" at index 3, so the area code is Substring(1, 2) =
        // "11", the subscriber is "12345678" and the result is "011 15 1234-5678". If "15" sits
        // right after the 0, the area code is empty.
        if (isAreaCodeZero && index >= 0)
        {

            int start = 1;
            int countUntilFifteen = index - start;

            string leading0 = "0";
            string areaCodeDigits = originalDigits.Substring(start, countUntilFifteen);
           
            string subscriberDigits = originalDigits.Substring(index + 2);

            switch (subscriberDigits.Length)
            {
                case 8:
                    return $"{leading0}{areaCodeDigits} 15 {subscriberDigits.Substring(0, 4)}-{subscriberDigits[4..]}";
                case 7:
                    return $"{leading0}{areaCodeDigits} 15 {subscriberDigits.Substring(0, 3)}-{subscriberDigits[3..]}";
                case 6:
                    return $"{leading0}{areaCodeDigits} 15 {subscriberDigits.Substring(0, 2)}-{subscriberDigits[2..]}";
                default:
                    return originalDigits;
            }
        }
        else
        {
            int length = originalDigits.Length;
            // Only 10 digits reach the layout; anything else comes back as bare digits rather than
            // the original text.
            if (length != 10) return originalDigits;

            int subscriberLength = 8;
            int offsetArea = 2;
            // Because length is always 10 here, 10 - 4 == 6 holds, which sets a 4-digit area and a
            // 6-digit subscriber. So "1123456789" becomes "1123 45-6789".
            if (length - 2 == 7)
            {
                subscriberLength = 7;
                offsetArea = 3;
            }
            else if (length - 4 == 6)
            {
                subscriberLength = 6;
                offsetArea = 4;
            }

            string areaCode = originalDigits.Substring(0, offsetArea);
            string subscriber = originalDigits.Substring(offsetArea);

            switch (subscriberLength)
            {
                case 8:
                    return $"{areaCode} {subscriber.Substring(0, 4)}-{subscriber[4..]}";
                case 7:
                    return $"{areaCode} {subscriber.Substring(0, 3)}-{subscriber[3..]}";
                case 6:
                    return $"{areaCode} {subscriber.Substring(0, 2)}-{subscriber[2..]}";
                default:
                    return originalDigits;
            }
        }
    }

    private string ExtractDigits(string input)
    {
        return new string(input.Where(char.IsDigit).ToArray());
    }
}
