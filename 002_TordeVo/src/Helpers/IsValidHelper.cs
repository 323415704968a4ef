/*
 * String validators for registration forms. Email and card checks are locale-free. Document and
 * zip checks switch on LocaleHelper.IsArgentinian, using CUIT or a 4-digit zip for Argentina and
 * CPF or an 8-digit zip otherwise. Both document checks treat blank input as valid and verify
 * check digits with weighted mod-11 sums. Dates must be dd/MM/yyyy.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace TordeVo.Helpers;

public static class IsValidHelper
{
    public static bool IsValidEmail(this string email)
    {
        const string pattern = @"^([a-zA-Z0-9-_.]+)@([a-zA-Z0-9-_.]+)\.([a-zA-Z]{2,4})$";
        return email != null && Regex.IsMatch(email, pattern, RegexOptions.IgnoreCase);
    }

    public static bool IsValidCreditCard(this string number)
    {
        if (number is null) return false;

        var card = number;

        if (card is null) return false;

        card = card.Replace("-", "");
        card = card.Replace(" ", "");

        var checksum = 0;
        var evenDigit = false;

        // This is the Luhn check. Digits are read from the right and every second one is doubled,
        // with two-digit products summed digit by digit. For example, "18" gives 8 + 2 = 10, which
        // passes. Any non-digit other than dash or space fails at once.
        foreach (var digit in card.Reverse())
        {
            if (digit < '0' || digit > '9') return false;

            var digitValue = (digit - 48) * (evenDigit ? 2 : 1);

            evenDigit = !evenDigit;

            while (digitValue > 0)
            {
                checksum += digitValue % 10;
                digitValue /= 10;
            }
        }

        return checksum % 10 == 0;
    }

    public static bool IsValidDocument(this string value)
    {
        return LocaleHelper.IsArgentinian ? value.IsValidCuit() : value.IsValidCPF();
    }

    public static bool IsValidZipCode(this string value)
    {
        if (string.IsNullOrWhiteSpace(value)) return false;

        var digitsOnly = new string(value.Where(char.IsDigit).ToArray());

        // Non-digits are ignored. For example, "12345-678" counts as 8 digits.
        return LocaleHelper.IsArgentinian ? digitsOnly.Length == 4 : digitsOnly.Length == 8;
    }

    #region Private Methods

    private static bool IsValidCPF(this string value)
    {
        // Blank input counts as valid, so an optional empty field passes.
        if (string.IsNullOrWhiteSpace(value)) return true;

        var cpf = value;

        cpf = new string(cpf.ToArray().Where(char.IsDigit).ToArray());

        int[] multiplicador1 = { 10, 9, 8, 7, 6, 5, 4, 3, 2 };
        int[] multiplicador2 = { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 };

        cpf = cpf.Trim();
        cpf = cpf.Replace(".", "").Replace("-", "");

        // A number made of one repeated digit is rejected even though its check digits could work
        // out.
        if (cpf.Distinct().Count() == 1) return false;

        if (cpf.Length != 11) return false;

        var tempCpf = cpf.Substring(0, 9);

        var soma = 0;
        for (var i = 0; i < 9; i++)
            soma += int.Parse(tempCpf[i].ToString()) * multiplicador1[i];

        // For example, with first digits 111444777 the weighted sum is 162, leaving a remainder of
        // 8, so the digit is 3. The second pass sums to 204, leaving 6, so the digit is 5, and the
        // CPF must end in "35".
        var resto = soma % 11;

        resto = resto < 2 ? 0 : 11 - resto;

        var digito = resto.ToString();

        tempCpf += digito;
        soma = 0;

        for (var i = 0; i < 10; i++)
            soma += int.Parse(tempCpf[i].ToString()) * multiplicador2[i];

        resto = soma % 11;

        resto = resto < 2 ? 0 : 11 - resto;

        digito += resto.ToString();

        return cpf.EndsWith(digito);
    }

    private static bool IsValidCuit(this string value)
    {
        if (string.IsNullOrWhiteSpace(value)) return true;

        var cuit = new string(value.Where(char.IsDigit).ToArray());

        if (cuit.Length != 11)
            return false;

        var pesos = new[] { 5, 4, 3, 2, 7, 6, 5, 4, 3, 2 };

        var total = 0;

        for (var i = 0; i < 10; i++)
            total += (cuit[i] - '0') * pesos[i];

        var resto = total % 11;

        // For example, with digits 2012345678 the weighted sum is 148, leaving 5, so the check
        // digit is 6. A result of 11 becomes 0 and a result of 10 becomes 9.
        var codigoVerificador = 11 - resto;

        if (codigoVerificador == 11)
            codigoVerificador = 0;
        else if (codigoVerificador == 10)
            codigoVerificador = 9;

        return codigoVerificador == cuit[10] - '0';
    }

    public static bool IsLegalAge(this object value)
    {
        // Only strings are accepted. Any other object, including DateTime, fails.
        if (value is not string dateStr) return false;

        if (!DateTime.TryParseExact(dateStr, "dd/MM/yyyy", null, DateTimeStyles.None, out var birthDate))
            return false;

        var age = Years(birthDate, DateTime.Today);

        // The minimum age is 16 full years.
        return age >= 16;
    }

    public static bool IsValidDate(string value)
    {
        return DateTime.TryParseExact(value, "dd/MM/yyyy", null, DateTimeStyles.None, out _);
    }

    private static int Years(DateTime start, DateTime end)
    {
        // The year difference is reduced by one until the birthday has arrived. For a birthday on
        // day 20, checked on day 19 of the same month 16 years later: 16 - 1 + 0 = 15.
        return end.Year - start.Year - 1
               + ((end.Month > start.Month) ||
                  ((end.Month == start.Month) && (end.Day >= start.Day))
                  ? 1
                  : 0);
    }

    #endregion
}
