/*
 * Assembles the API request models used at registration. BuildRegisterModel collects the form
 * fields. BuildUserModel turns them, plus credentials and phone, into a user payload with an
 * address. BuildGoalkeeperModel produces the goalkeeper payload with gender and fixed bank data.
 * When the SkipAddress feature is on, a fixed address replaces the user's own.
 */
using TordeVo.Helpers;
using TordeVo.Models.Enums.ApiEnums;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;
using TordeVo.ViewModels.Register;
using System;
using System.Threading.Tasks;

namespace TordeVo.Factories;

public class UserModelFactory
{
    public async Task<UserInboundModel?> BuildUserModel(RegisterModel registerModel, string email, string password, string phone,
        AddressInboundModel? address = null)
    {
        if (registerModel is null) return null;

        // In both branches the address argument is replaced.
        if (await Helpers.FeatureHelper.ShouldSkipAddressAsync())
        {
            var uf = "AC";
            var z = "99999-999";

            // Argentine or Spanish locales get "B" and "1234". That zip has the 4 digits
            // IsValidZipCode expects for Argentina, while "99999-999" has the 8 expected
            // elsewhere.
            if (LocaleHelper.IsArgentinian || LocaleHelper.IsSpanish)
            {
                uf = "B";
                z = "1234";
            }

            address = new()
            {
                CityName = "APPCITY",
                District = "APPDISTRICT",
                StateCode = uf,
                StreetName = "APPSTREET",
                StreetNumber = "APPNUMBER",
                ZipCode = z
            };
        }
        else
        {
            address = registerModel.Address.ToApiInboundModel();
        }

        var userModel = new UserInboundModel()
        {
            FullName = registerModel.FullName,
            CPF = registerModel.Cpf,
            DateOfBirth = registerModel.BirthDate,
            Email = email,
            Password = password,
            ConfirmPassword = password,
            PhoneNumber = phone,
            Address = address
        };

        return userModel;
    }

    public GoalkeeperInboundModel BuildGoalkeeperModel(RegisterModel registerModel)
    {
        // Only the exact Portuguese strings map. Any other value, including null or different
        // casing, leaves Genre null.
        GoalkeeperInboundModelGenre? genre = registerModel.Gender switch
        {
            "Feminino" => GoalkeeperInboundModelGenre.Female,
            "Masculino" => GoalkeeperInboundModelGenre.Male,
            _ => null
        };

        // The bank fields are fixed constants. Only HolderDocument comes from the registration
        // (the CPF).
        var goalkeeperModel = new GoalkeeperInboundModel()
        {
            BankAccount = new BankAccountInboundModel()
            {
                BankNumber = "237",
                AccountNumber = "0000000",
                AccountCheckNumber = "0",
                BranchNumber = "0000",
                HolderDocument = registerModel.Cpf
            },
            QuizApproved = false,
            Genre = genre
        };

        return goalkeeperModel;
    }

    /// <summary>
    /// The work is synchronous; the result is wrapped in an already-completed task.
    /// </summary>
    public Task<RegisterModel> BuildRegisterModel(string userType, string fullName, string cpf, string gender, DateTime? birthDate)
    {
        var r = new RegisterModel()
        {
            UserType = userType,
            FullName = fullName,
            Cpf = cpf,
            Gender = gender,
            BirthDate = birthDate
        };

        return Task.FromResult(r);
    }

    public async Task<bool> Teste()
    {
        var loaded = await ContentService.Instance.LoadFeaturesAsync(false);
        var skipAddress = ContentService.Instance.GetFeatureAsBool("Register.SkipAddress");

        // True only when the feature load reports success and the "Register.SkipAddress" flag
        // reads true.
        return loaded && skipAddress;
    }
}
