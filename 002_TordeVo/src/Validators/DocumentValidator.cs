/*
 * Fails any non-string value, including null, and otherwise returns the IsValidDocument
 * extension's result; ValidateAsync wraps that synchronous result.
 */
using CommunityToolkit.Maui.Behaviors;
using TordeVo.Helpers;

namespace TordeVo.Validators;

public class DocumentValidator: ValidationBehavior
{
    protected bool Validate(object value)
    {
        if (value is not string text) return false;
        
        return text.IsValidDocument();
    }

    protected override ValueTask<bool> ValidateAsync(object value, CancellationToken token)
        => ValueTask.FromResult(Validate(value));
}
