/*
 * Edits the signed-in user's personal data. Load copies the stored user into the fields, both in
 * the constructor and after each successful save, so the current user must already be set. Save
 * sends the user data first and, only if that succeeds and the user is a goalkeeper, the
 * goalkeeper data. Saved then reports the result and reloads the profile on success.
 * ChangeUserToGoalkeeper creates a goalkeeper record from the CPF and gender on screen.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using TordeVo.Extensions;
using TordeVo.Factories;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.ViewModels.Register;

namespace TordeVo.ViewModels.User;

/// <summary>
/// The user's personal data: name, CPF and phone, and for a goalkeeper the birth date (while it is
/// missing) and the gender from the drawer. A contractor can become a goalkeeper from here.
/// </summary>
public partial class UserProfilePageViewModel : ViewModelBase
{
    private readonly IApiServices _apiServices;
    private readonly UserModelFactory _userModelFactory;

    [ObservableProperty] private string _fullName;
    [ObservableProperty] private string _cpf;
    [ObservableProperty] private string _phone;
    [ObservableProperty] private string _birthDate;
    [ObservableProperty] private bool _canChangeBirthDate;
    [ObservableProperty] private string _gender;
    [ObservableProperty] private bool _isPendingGender;
    [ObservableProperty] private bool _isGoalkeeper;
    [ObservableProperty] private bool _isShowingDrawer;

    /// <summary>
    /// The page's save button fires both its Command and its Clicked handler; an async command
    /// refuses the second run while the first is going.
    /// </summary>
    public IAsyncRelayCommand SaveCommand { get; }

    public UserProfilePageViewModel(INavigationService navigationService, IApiServices apiServices, UserModelFactory userModelFactory)
        : base(navigationService)
    {
        _apiServices = apiServices;
        _userModelFactory = userModelFactory;
        SaveCommand = new AsyncRelayCommand(Save);
        Load();
    }

    private void Load()
    {
        var user = PrisaviaSettings.User.Current;
        FullName = user.FullName;
        Cpf = user.CPF;
        Phone = user.PhoneNumber;
        // In a custom format, "/" stands for the current culture's date separator. Save parses
        // with the same format and culture, so the text round-trips.
        BirthDate = user.DateOfBirth?.ToString("dd/MM/yyyy");
        // The birth date can be edited only while none is stored.
        CanChangeBirthDate = user.DateOfBirth == null;
        // Female or Male maps to its label. Anything else, including a user with no goalkeeper,
        // gives null, which marks the gender as pending.
        Gender = user.Goalkeeper?.Genre switch
        {
            ApiEnums.GoalkeeperModelGenre.Female => "Feminino",
            ApiEnums.GoalkeeperModelGenre.Male => "Masculino",
            _ => null
        };
        IsPendingGender = Gender == null;
        IsGoalkeeper = PrisaviaSettings.IsGoalkeeper;
    }

    [RelayCommand]
    private void ShowGenderDrawer() => IsShowingDrawer = true;

    [RelayCommand]
    private void SelectGender(string gender)
    {
        // The gender is the label string the page passes, kept as is.
        Gender = gender;
        IsPendingGender = false;
        IsShowingDrawer = false;
    }

    private async Task Save()
    {
        if (!await this.IsValid<UserProfilePageViewModelValidator, UserProfilePageViewModel>())
            return;

        var user = PrisaviaSettings.User.Current;
        // The name is trimmed and the phone passed through OnlyNumbers. A contractor keeps the
        // stored birth date, while a goalkeeper's is parsed from BirthDate in the same format it
        // was shown in.
        var result = await _apiServices.UpdateUserAsync(new UserUpdateInboundModel
        {
            FullName = FullName.Trim(),
            PhoneNumber = Phone.OnlyNumbers(),
            DateOfBirth = IsGoalkeeper ? DateTime.ParseExact(BirthDate, "dd/MM/yyyy", null) : user.DateOfBirth
        });
        // If the user update fails, the goalkeeper update is skipped and its message is shown. If
        // the user update succeeds but the goalkeeper update fails, the user data stays saved and
        // the goalkeeper's message is shown.
        if (result.Success && IsGoalkeeper)
        {
            // Built as at sign-up, but the goalkeeper keeps its own bank account, radius and quiz result.
            var goalkeeper = _userModelFactory.BuildGoalkeeperModel(new RegisterModel { Cpf = Cpf, Gender = Gender });
            var bank = user.Goalkeeper.BankAccount;
            goalkeeper.QuizApproved = null;
            // A missing radius is sent as 0.
            goalkeeper.DistanceService = user.Goalkeeper.DistanceService ?? 0;
            // With no stored bank account, none is attached. Otherwise a missing check number
            // becomes empty text, a missing holder document becomes the CPF, and any type other
            // than Saving is sent as Checking.
            if (bank != null)
                goalkeeper.BankAccount = new BankAccountInboundModel
                {
                    BankNumber = bank.BankNumber, BankName = bank.BankName, BranchNumber = bank.BranchNumber,
                    BranchCheckNumber = bank.BranchCheckNumber, AccountNumber = bank.AccountNumber,
                    AccountCheckNumber = bank.AccountCheckNumber ?? "", PixKey = bank.PixKey, HolderDocument = bank.HolderDocument ?? Cpf,
                    Type = bank.Type == ApiEnums.BankAccountModelType.Saving ? ApiEnums.BankAccountInboundModelType.Savings : ApiEnums.BankAccountInboundModelType.Checking
                };
            result = await _apiServices.UpdateGoalkeeperAsync(goalkeeper);
        }
        await Saved(result.Success, result.Message, "Dados atualizados!");
    }

    [RelayCommand]
    private async Task ChangeUserToGoalkeeper()
    {
        // Built from the fields on screen, so a gender picked in the drawer is used even if it was
        // never saved.
        var result = await _apiServices.CreateAsync(_userModelFactory.BuildGoalkeeperModel(new RegisterModel { Cpf = Cpf, Gender = Gender }));
        await Saved(result.Success, result.Message, "Agora você também é goleiro!");
    }

    /// <summary>The backend's answer: the profile is read again, or its message is shown.</summary>
    private async Task Saved(bool success, string message, string toast)
    {
        if (!success)
        {
            await AppDialogService.ShowErrorAsync(message);
            return;
        }

        // The profile is reloaded before CheckPending and Load, so both see the saved data. After
        // a change to goalkeeper, Load reads IsGoalkeeper again from the reloaded settings.
        await AppUtils.ReloadUserProfile();
        AccountDetails.CheckPending();
        Load();
        await AppDialogService.ShowToastSuccess(toast);
    }
}
