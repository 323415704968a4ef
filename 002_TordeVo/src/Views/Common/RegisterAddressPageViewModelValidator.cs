/*
 * Validates an address form with FluentValidation, requiring zip code, state, city, district,
 * street and number to be non-empty and the zip code to also pass IsValidZipCode. Error messages
 * are localized text taken from a localizer resolved from the app's container.
 */
using DryIoc;
using FluentValidation;
using TordeVo.AppConfig;
using TordeVo.Common;
using TordeVo.Helpers;
using LocalizationResourceManager.Maui;

namespace TordeVo.Views.Common;

public class RegisterAddressPageViewModelValidator : AbstractValidator<AddressFormView>
{
    public RegisterAddressPageViewModelValidator()
    {
        // Each message is read from the localizer once here, when the validator is built, and
        // passed to WithMessage as text.
        var localizer = PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>();

        // With CascadeMode.Stop, an empty zip code reports only the required message, and
        // IsValidZipCode is not run on it.
        RuleFor(x => x.ZipCode).Cascade(CascadeMode.Stop).NotEmpty().WithMessage(localizer["ValidationZipCodeRequiredMessage"]).Must(IsValidHelper.IsValidZipCode).WithMessage(localizer["ValidationZipCodeInvalidMessage"]);
        RuleFor(x => x.State).Cascade(CascadeMode.Stop).NotEmpty().WithMessage(localizer["ValidationStateRequiredMessage"]);
        RuleFor(x => x.City).Cascade(CascadeMode.Stop).NotEmpty().WithMessage(localizer["ValidationCityRequiredMessage"]);
        RuleFor(x => x.District).Cascade(CascadeMode.Stop).NotEmpty().WithMessage(localizer["ValidationDistrictRequiredMessage"]);
        RuleFor(x => x.Street).Cascade(CascadeMode.Stop).NotEmpty().WithMessage(localizer["ValidationStreetRequiredMessage"]);
        RuleFor(x => x.Number).Cascade(CascadeMode.Stop).NotEmpty().WithMessage(localizer["ValidationNumberRequiredMessage"]);
    }
}
