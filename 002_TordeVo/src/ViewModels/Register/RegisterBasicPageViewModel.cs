/*
 * Collects the first register data and validates it with RegisterBasicPageViewModelValidator, then
 * checks the CPF with the existence service. It then builds a register model through
 * UserModelFactory and passes it on as "RegisterModel". A feature check picks the next page: the
 * address step, or straight to the credentials step when the address is skipped. Gender is picked
 * in a drawer that commands open and close, and it counts only for a goalkeeper. The validator
 * reads its localized messages from the app container when it is built.
 */
using System.Text.RegularExpressions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DryIoc;
using FluentValidation;
using LocalizationResourceManager.Maui;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using TordeVo.Extensions;
using TordeVo.Factories;
using TordeVo.Helpers;
using TordeVo.Services.Interfaces;

namespace TordeVo.ViewModels.Register;

/// <summary>
/// The register's first step: contractor or goalkeeper, name, CPF (one account per CPF), the
/// goalkeeper's gender and the legal-age check.
/// </summary>
public partial class RegisterBasicPageViewModel : ViewModelBase
{
    private readonly IExistenceCheckService _existenceCheckService;
    private readonly UserModelFactory _userModelFactory;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsGoleiro))]
    private string _userType;
    [ObservableProperty]
    private string _fullName;
    [ObservableProperty]
    private string _cpf;
    [ObservableProperty]
    private string _gender;
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsButtonEnabled))]
    private bool _legalAgeCheck;
    [ObservableProperty]
    private bool _isShowingDrawer;

    /// <summary>
    /// Compares with the exact key "Goalkeeper"; any other value, "Contratante" or null included,
    /// gives false.
    /// </summary>
    public bool IsGoleiro => UserType == "Goalkeeper";

    /// <summary>
    /// The button depends only on the age check; the other fields are checked when it is pressed.
    /// </summary>
    public bool IsButtonEnabled => LegalAgeCheck;

    public RegisterBasicPageViewModel(INavigationService navigationService, IExistenceCheckService existenceCheckService,
                                      UserModelFactory userModelFactory) : base(navigationService)
    {
        _existenceCheckService = existenceCheckService;
        _userModelFactory = userModelFactory;
    }

    /// <summary>
    /// A long press on the name or the CPF fills a test user, on the test environment only.
    /// </summary>
    [RelayCommand]
    private void SetFakeUser()
    {
        if (!PrisaviaSettings.IsRunningOnTestEnviroment)
            return;

        // Keeps a type already chosen, so the test fill works for either kind. Gender is not
        // filled, so a goalkeeper still has to pick one.
        UserType ??= "Contratante";
        FullName = "Usuario Teste";
        Cpf = CpfGeneratorHelper.Gerar();
        LegalAgeCheck = true;
    }

    [RelayCommand]
    private void ShowGenderDrawer() => IsShowingDrawer = true;

    [RelayCommand]
    private void SelectGender(string gender)
    {
        Gender = gender;
        IsShowingDrawer = false;
    }

    [RelayCommand]
    private void LegalAgeCheckTapped() => LegalAgeCheck = !LegalAgeCheck;

    [RelayCommand]
    private async Task GoToNextPage()
    {
        // Validation comes first, so the backend CPF check is never called for invalid input.
        if (!await this.IsValid<RegisterBasicPageViewModelValidator, RegisterBasicPageViewModel>())
            return;

        // The service shows its own message when the CPF is taken or cannot be checked.
        if (!await _existenceCheckService.CheckCpfExistsAsync(Cpf))
            return;

        // The name is trimmed before it is stored. Gender goes only for a goalkeeper, so a gender
        // picked before switching to contractor is dropped.
        var registerModel = await _userModelFactory.BuildRegisterModel(UserType, FullName.Trim(), Cpf, IsGoleiro ? Gender : null, null);
        var nextPage = await FeatureHelper.ShouldSkipAddressAsync() ? "RegisterCredentialsPage" : "RegisterAddressPage";
        await NavigationService.NavigateExAsync(nextPage, ("RegisterModel", registerModel));
    }
}

public class RegisterBasicPageViewModelValidator : AbstractValidator<RegisterBasicPageViewModel>
{
    public RegisterBasicPageViewModelValidator()
    {
        var localizer = PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>();

        RuleFor(x => x.UserType).NotEmpty().WithMessage(localizer["ValidationUserTypeRequiredMessage"]);
        // At least two words of 2 to 40 letters each, accented Latin letters included, separated
        // by spaces, after trimming. Example: "Ana Souza" passes, "Ana" fails with one word, and
        // "A Souza" fails with a one-letter word.
        RuleFor(x => x.FullName).Must(name => name != null && Regex.IsMatch(name.Trim(), "^[a-zA-ZÀ-ÿ]{2,40}(?: +[a-zA-ZÀ-ÿ]{2,40})+$")).WithMessage(localizer["ValidationFullNameInvalidMessage"]);
        // HasValue is checked first, so the && short-circuit keeps an empty or null CPF from
        // reaching IsValidDocument.
        RuleFor(x => x.Cpf).Must(cpf => cpf.HasValue() && cpf.IsValidDocument()).WithMessage(localizer["ValidationCpfInvalidMessage"]);
        // Gender is required only while the user type is "Goalkeeper".
        RuleFor(x => x.Gender).NotEmpty().When(x => x.IsGoleiro).WithMessage(localizer["ValidationGenderRequiredMessage"]);
    }
}
