/*
 * Returns a new Argentine phone validator for the Argentine locale and a Brazilian one for every
 * other locale.
 */
using TordeVo.Helpers;
using TordeVo.Strategy.Interfaces;
using TordeVo.Validators;

namespace TordeVo.Factories;

public static class PhoneValidatorFactory
{
    public static IPhoneValidatorStrategy Create()
    {
        if (!LocaleHelper.IsArgentinian)
            return new BrazilPhoneValidator();

        return new ArgentinaPhoneValidator();
    }
}
