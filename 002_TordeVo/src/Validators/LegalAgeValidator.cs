/*
 * Fails non-strings and strings that do not parse exactly as dd/MM/yyyy, and otherwise returns the
 * IsLegalAge extension's result on the text. Unlike DateValidator, this fails null, empty and
 * partial input.
 */
using CommunityToolkit.Maui.Behaviors;
using TordeVo.Helpers;

namespace TordeVo.Validators;

public class LegalAgeValidator: ValidationBehavior
{
    protected bool Validate(object value)
    {
        var isValid = false;
        //A obrigatoriedade e completude está no DateValidator

        if (value is not string text)
            return false;

        var parsed = DateTime.TryParseExact(text, "dd/MM/yyyy", null, System.Globalization.DateTimeStyles.None,
            out var date);
        if (parsed)
            isValid = text.IsLegalAge();

        return isValid;
    }

    protected override ValueTask<bool> ValidateAsync(object value, CancellationToken token)
    {
        //A obrigatoriedade e completude está no DateValidator
        var stringDate = value as string;
        // The as-cast yields null for both null and non-string values, and both fall through to
        // false.
        if (stringDate != null)
            return DateTime.TryParseExact(stringDate, "dd/MM/yyyy", null, System.Globalization.DateTimeStyles.None,
                out var date)
                ? new ValueTask<bool>(stringDate.IsLegalAge())
                : new ValueTask<bool>(false);

        return new ValueTask<bool>(false);
    }
}
