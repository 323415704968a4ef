/*
 * Fails only non-string values and strings of 10 or more characters that do not parse as
 * dd/MM/yyyy. Null, empty and shorter strings pass, because other validators check for required
 * and complete input. Validate holds the same logic as ValidateAsync.
 */
using CommunityToolkit.Maui.Behaviors;
using TordeVo.Common.Extensions;

namespace TordeVo.Validators;

public class DateValidator : ValidationBehavior
{
    protected bool Validate(object value)
    {
        var isValid = true;
        
        if (value == null) return isValid;

        if (value is not string text)
            return false;

        if (!text.HasValue())
            return isValid; //A obrigatoriedade está no outro validador

        if (text.Length < 10)
            return isValid; //A completude está no outro validador

        // The format must match exactly, so text longer than 10 characters or an impossible day
        // fails. A null provider means the current culture is used.
        var valid = DateTime.TryParseExact(text, "dd/MM/yyyy", null, System.Globalization.DateTimeStyles.None, out _);
        return valid;
    }

    protected override ValueTask<bool> ValidateAsync(object value, CancellationToken token)
    {
        var isValid = new ValueTask<bool>(true);
        
        if (value == null) return isValid;

        if (value is not string text)
            return new ValueTask<bool>(false);

        if (!text.HasValue())
            return isValid; //A obrigatoriedade está no outro validador

        if (text.Length < 10)
            return isValid; //A completude está no outro validador

        var valid = DateTime.TryParseExact(text, "dd/MM/yyyy", null, System.Globalization.DateTimeStyles.None, out _);
        return ValueTask.FromResult(valid);
    }
}
