/*
 * Checks registration input, showing an error dialog and returning false when the model or its
 * full name is missing or blank, or when the email is null or empty after trimming.
 */
using TordeVo.Services;
using TordeVo.ViewModels;
using TordeVo.ViewModels.Register;

namespace TordeVo.Extensions;

public class RegistrationExtensions
{
    public async Task<bool> ValidateRegisterModelAsync(RegisterModel registerModel, string email)
    {
        if (registerModel == null || string.IsNullOrWhiteSpace(registerModel.FullName))
        {
            await AppDialogService.ShowErrorAsync("Informações de registro inválidas.");
            return false;
        }

        // Trimming here means an email made only of spaces becomes empty and is rejected below.
        email = email?.ToLowerInvariant().Trim();

        if (!string.IsNullOrEmpty(email))
        {
            return true;
        }

        await AppDialogService.ShowErrorAsync("E-mail inválido.");
        return false;
    }
}
