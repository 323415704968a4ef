using FluentValidation;
using TordeVo.Factories;
using TordeVo.Helpers;

namespace TordeVo.ViewModels.User;

/// <summary>
/// The profile's rules, as its entries mark them: a full name, a phone of the user's country and,
/// for a goalkeeper, a legal-age birth date and a gender.
/// </summary>
public class UserProfilePageViewModelValidator : AbstractValidator<UserProfilePageViewModel>
{
    public UserProfilePageViewModelValidator()
    {
        RuleFor(x => x.FullName)
            .Matches("^[a-zA-ZÀ-ÿ]{2,40}(?: +[a-zA-ZÀ-ÿ]{2,40})+$")
            .WithMessage("Informe o seu nome completo");

        RuleFor(x => x.Phone)
            .Must(phone => PhoneValidatorFactory.Create().IsValid(phone))
            .WithMessage("Informe um telefone válido");

        When(x => x.IsGoalkeeper, () =>
        {
            RuleFor(x => x.BirthDate)
                .Must(date => date.IsLegalAge())
                .WithMessage("Informe uma data de nascimento válida");
            RuleFor(x => x.Gender)
                .NotEmpty()
                .WithMessage("Informe o seu gênero");
        });
    }
}
