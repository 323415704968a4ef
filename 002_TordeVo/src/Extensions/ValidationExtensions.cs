using FluentValidation;
using FluentValidation.Results;
using TordeVo.Services;

namespace TordeVo.Extensions;

/// <summary>
/// Runs a FluentValidation validator over a view model or a form; the errors go to the app's
/// error dialog unless the caller shows them itself.
/// </summary>
public static class ValidationExtensions
{
    public static async Task<ValidationResult> Validate<TValidator, T>(this T instance, bool showErrors = true, string title = "")
        where TValidator : IValidator<T>, new()
    {
        var result = await new TValidator().ValidateAsync(instance);
        if (showErrors && !result.IsValid)
            await AppDialogService.ShowErrorAsync(result.GetErrors(), title);
        return result;
    }

    public static async Task<bool> IsValid<TValidator, T>(this T instance, bool showErrors = true)
        where TValidator : IValidator<T>, new()
        => (await instance.Validate<TValidator, T>(showErrors)).IsValid;

    /// <summary>One "• message" line per error.</summary>
    public static string GetErrors(this ValidationResult result)
        => string.Concat(result.Errors.Select(e => $"• {e.ErrorMessage}\n"));
}
