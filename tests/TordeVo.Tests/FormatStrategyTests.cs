/*
 * Checks two format strategies against inline cases, each giving whether the text is accepted and
 * what Format prints for it. Rejected text, such as "12345" or "11 1234", comes back exactly as
 * typed. The Argentine phone cases are also put to the separate validator, so the validator and
 * the strategy must agree on every case.
 */
using TordeVo.Strategy;
using TordeVo.Validators;

namespace TordeVo.Tests;

public class FormatStrategyTests
{
    [Theory]
    [InlineData("12345678909", true, "123.456.789-09")]
    [InlineData("11987654321", true, "(11) 98765-4321")]
    [InlineData("1134567890", true, "(11) 3456-7890")]
    [InlineData("chave@pix.com", true, "chave@pix.com")]
    [InlineData("12345", false, "12345")]
    public void Pix_key_is_recognised_and_formatted(string text, bool valid, string formatted)
    {
        var strategy = new PixFormatStrategy();

        Assert.Equal(valid, strategy.IsValid(text));
        Assert.Equal(formatted, strategy.Format(text));
    }

    [Theory]
    [InlineData("0111512345678", true, "011 15 1234-5678")]
    [InlineData("2966123456", true, "2966 12-3456")]
    [InlineData("2966151234", true, "2966 15-1234")]
    [InlineData("11 1234", false, "11 1234")]
    public void Argentine_phone_is_recognised_and_formatted(string text, bool valid, string formatted)
    {
        var strategy = new ArgPhoneFormatStrategy();

        // Asking both the validator and the strategy means a rule changed in only one of them
        // fails this test.
        Assert.Equal(valid, new ArgentinaPhoneValidator().IsValid(text));
        Assert.Equal(valid, strategy.IsValid(text));
        Assert.Equal(formatted, strategy.Format(text));
    }
}
