/*
 * Checks a password-change form: all three fields are required, the new password needs six or more
 * characters, and the confirmation must equal it.
 */
using FluentValidation;

namespace TordeVo.ViewModels.User;

public class UserChangePasswordPageViewModelValidator : AbstractValidator<UserChangePasswordPageViewModel>
{
    public UserChangePasswordPageViewModelValidator()
    {
        RuleFor(x => x.CurrentPassword).Cascade(CascadeMode.Stop)
            .NotEmpty()
            .WithMessage("Informe sua senha atual");

        // Stop cascade: an empty value reports only the first message, not the length one too.
        RuleFor(x => x.NewPassword).Cascade(CascadeMode.Stop)
            .NotEmpty()
            .WithMessage("Informe sua nova senha")
            .MinimumLength(6)
            .WithMessage("Sua senha deve ter no mínimo 6 caracteres");

        RuleFor(x => x.ConfirmPassword).Cascade(CascadeMode.Stop)
            .NotEmpty()
            .WithMessage("Informe a confirmação da senha")
            .Must((a, b) => a.NewPassword == a.ConfirmPassword)
            .WithMessage("Senha e confirmação devem ser iguais");
    }
}
