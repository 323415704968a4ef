/*
 * Runs the app's validators and string checks on plain values, with no UI or backend: document,
 * date, age, phone, ZIP, card and e-mail rules. Locale-dependent rules are run under a culture set
 * for the test with CultureScope, and the asynchronous validators are triggered with
 * ForceValidateAsync before IsValid is read.
 */
using TordeVo.Factories;
using TordeVo.Helpers;
using TordeVo.Validators;

namespace TordeVo.Tests;

/// <summary>
/// This class is in no collection and takes no fixture, since none of its tests touch the app.
/// </summary>
public class ValidatorsTests
{
    /// <summary>
    /// Under the CPF check-digit rule, 123456789 gives 0 then 9, so "-09" passes and "-00" fails.
    /// 111.111.111-11 also matches its check digits, yet it is expected to be refused. The CUIT
    /// 20-12345678 weighs to 148, 148 mod 11 is 5, and 11 − 5 = 6.
    /// </summary>
    [Theory]
    [InlineData("pt-BR", "123.456.789-09", true)]
    [InlineData("pt-BR", "123.456.789-00", false)]
    [InlineData("pt-BR", "111.111.111-11", false)]
    [InlineData("pt-BR", "", true)]
    [InlineData("es-AR", "20-12345678-6", true)]
    [InlineData("es-AR", "20-12345678-5", false)]
    [InlineData("es-AR", "123.456.789-09", false)]
    public async Task DocumentValidator_checks_cpf_or_cuit_by_locale(string culture, string document, bool valid)
    {
        // The culture is set only for the using scope, so the validator reads pt-BR or es-AR while
        // this test runs.
        using var _ = new CultureScope(culture);
        var validator = new DocumentValidator { Value = document };

        await validator.ForceValidateAsync();

        Assert.Equal(valid, validator.IsValid);
    }

    /// <summary>
    /// A partial "12/03" is accepted, while a full date must exist: 29/02/2020 falls in a leap year
    /// and 31/02 never exists.
    /// </summary>
    [Theory]
    [InlineData(null, true)]
    [InlineData("12/03", true)]
    [InlineData("31/02/2020", false)]
    [InlineData("29/02/2020", true)]
    public async Task DateValidator_only_judges_complete_dates(string? text, bool valid)
    {
        var validator = new DateValidator { Value = text };

        await validator.ForceValidateAsync();

        Assert.Equal(valid, validator.IsValid);
    }

    [Fact]
    public async Task LegalAgeValidator_needs_sixteen_full_years()
    {
        var today = DateTime.Today;
        var sixteenToday = new LegalAgeValidator { Value = today.AddYears(-16).ToString("dd/MM/yyyy") };
        // One day later than sixteen years ago, the person turns sixteen tomorrow and so is still
        // too young.
        var sixteenTomorrow = new LegalAgeValidator { Value = today.AddYears(-16).AddDays(1).ToString("dd/MM/yyyy") };
        // Unlike DateValidator, a partial date fails the age check.
        var partial = new LegalAgeValidator { Value = "01/01" };

        await sixteenToday.ForceValidateAsync();
        await sixteenTomorrow.ForceValidateAsync();
        await partial.ForceValidateAsync();

        Assert.True(sixteenToday.IsValid);
        Assert.False(sixteenTomorrow.IsValid);
        Assert.False(partial.IsValid);
    }

    /// <summary>
    /// For pt-BR, only 11-digit mobiles with a 9 after the area code pass; a 10-digit landline or
    /// an 8 in that place fails.
    /// </summary>
    [Theory]
    [InlineData("pt-BR", "(11) 98765-4321", true)]
    [InlineData("pt-BR", "(11) 3456-7890", false)]
    [InlineData("pt-BR", "(11) 88765-4321", false)]
    [InlineData("es-AR", "011 15 1234-5678", true)]
    [InlineData("es-AR", "11 1234-5678", true)]
    [InlineData("es-AR", "1234-5678", false)]
    public void PhoneValidatorFactory_picks_the_locale_rule(string culture, string phone, bool valid)
    {
        using var _ = new CultureScope(culture);

        Assert.Equal(valid, PhoneValidatorFactory.Create().IsValid(phone));
    }

    /// <summary>
    /// A pt-BR CEP has 8 digits, while an Argentine code has 4.
    /// </summary>
    [Theory]
    [InlineData("pt-BR", "01310-100", true)]
    [InlineData("pt-BR", "1310", false)]
    [InlineData("es-AR", "1425", true)]
    public void ZipCode_length_follows_the_locale(string culture, string zip, bool valid)
    {
        using var _ = new CultureScope(culture);

        Assert.Equal(valid, zip.IsValidZipCode());
    }

    /// <summary>
    /// Doubling every second digit from the right of 4111…1111 turns seven 1s into 2s and the 4
    /// into 8, for 30 in total, which is divisible by 10. Ending in 2 gives 31 instead.
    /// </summary>
    [Theory]
    [InlineData("4111 1111 1111 1111", true)]
    [InlineData("4111-1111-1111-1112", false)]
    [InlineData("4111a", false)]
    public void CreditCard_uses_the_luhn_checksum(string number, bool valid)
    {
        Assert.Equal(valid, number.IsValidCreditCard());
    }

    /// <summary>
    /// "joao@mail" lacks a dot and suffix after the domain, so it fails.
    /// </summary>
    [Theory]
    [InlineData("joao@mail.com", true)]
    [InlineData("joao@mail", false)]
    public void Email_needs_a_domain_suffix(string email, bool valid)
    {
        Assert.Equal(valid, email.IsValidEmail());
    }
}
