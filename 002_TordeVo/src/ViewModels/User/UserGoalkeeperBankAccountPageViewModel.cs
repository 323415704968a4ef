/*
 * Shows the goalkeeper's payout method, either a bank account or (outside the Argentinian locale)
 * a PIX key, and lets the user change it. CheckBankingMethod reads the current user from AppConfig
 * settings and sets the visibility flags, labels and account fields. It runs on Initialize and
 * again on back navigation, so the display is rebuilt from settings whenever the page is returned
 * to. SelectBank opens the bank search page, InputPix reveals the PIX entry, and AddPixAccount
 * saves the entered key through IBankAccountService and switches the display to that key on
 * success.
 */
using System;
using System.Threading.Tasks;
using TordeVo.Common.Extensions;
using TordeVo.Extensions;
using TordeVo.Helpers;
using TordeVo.Models.Enums;
using TordeVo.Services.Interfaces;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using LocalizationResourceManager.Maui;
using Prism.Navigation;

namespace TordeVo.ViewModels.User;

public partial class UserGoalkeeperBankAccountPageViewModel : ViewModelBase
{
	private readonly IBankAccountService _bankAccountService;
	private readonly ILocalizationResourceManager _loc;

	[ObservableProperty]
	private bool _haveBankingMethod;

	[ObservableProperty]
	private string _bank;

	[ObservableProperty]
	private string _branchNumber;

	[ObservableProperty]
	private string _accountType;

	[ObservableProperty]
	private string _accountNumber;

	[ObservableProperty]
	private string _selectBankText;

	[ObservableProperty]
	private string _selectPixText;

	[ObservableProperty]
	private string _userName;

	[ObservableProperty]
	private string _userDocument;

	[ObservableProperty]
	private string _pixKeyEntry;

	[ObservableProperty]
	private bool _bankAccountVisible;

	[ObservableProperty]
	private bool _pixKeyVisible;

	private string _bankAccountMessage;
	private string _pixKey;
	private bool _pixEntryVisible;

	public event EventHandler? PixEntryVisibilityChanged;

	public string BankAccountMessage
	{
		get { return _bankAccountMessage; }
		set
		{
			SetProperty(ref _bankAccountMessage, value);
			OnPropertyChanged(nameof(_bankAccountMessage));
		}
	}

	public string PixKey
	{
		get { return _pixKey; }
		set
		{
			SetProperty(ref _pixKey, value);
			OnPropertyChanged(nameof(_pixKey));
		}
	}

	public bool PixEntryVisible
	{
		get { return _pixEntryVisible; }
		set
		{
			if (_pixEntryVisible != value)
			{
				SetProperty(ref _pixEntryVisible, value);
				OnPropertyChanged(nameof(PixEntryVisible));
				// Listeners are notified only when the value actually changes, after the property
				// change has been raised.
				PixEntryVisibilityChanged?.Invoke(this, EventArgs.Empty);
			}
		}
	}

	public IAsyncRelayCommand SelectBankCommand { get; private set; }
	public IRelayCommand InputPixCommand { get; private set; }
	public IAsyncRelayCommand AddPixAccountCommand { get; private set; }

	[ObservableProperty]
	private bool _addPixButtonVisible = true;

	public UserGoalkeeperBankAccountPageViewModel(
		 INavigationService navigationService,
		 IBankAccountService bankAccountService,
		 ILocalizationResourceManager loc
		 ) : base(navigationService)
	{
		_bankAccountService = bankAccountService;
		_loc = loc;

		// All three commands are gated by the same CanExecute value from the base class.
		SelectBankCommand = new AsyncRelayCommand(SelectBank, () => CanExecute);
		InputPixCommand = new RelayCommand(InputPix, () => CanExecute);
		AddPixAccountCommand = new AsyncRelayCommand(AddPixAccount, () => CanExecute);
	}

	public override void Initialize(INavigationParameters parameters)
	{
		base.Initialize(parameters);
		CheckBankingMethod();
	}

	public override void OnNavigatedTo(INavigationParameters parameters)
	{
		base.OnNavigatedTo(parameters);
		// First arrival is handled by Initialize, so the refresh here runs only when returning
		// from another page.
		if (parameters.GetNavigationMode() == NavigationMode.Back)
		{
			CheckBankingMethod();
		}
	}

	private void CheckBankingMethod()
	{
		UserName = AppConfig.PrisaviaSettings.User.Current.FullName;
		UserDocument = AppConfig.PrisaviaSettings.User.Current.CPF;

		// Without a goalkeeper record the method stops after setting name and document, leaving
		// every other field and flag as it was.
		var gk = AppConfig.PrisaviaSettings.User.Current?.Goalkeeper;

		if (gk is null)
		{
			return;
		}

		var isArgentinian = LocaleHelper.IsArgentinian;
		AddPixButtonVisible = !isArgentinian;
		// A bank account counts as a method only when HasDefaultBankAccount is false; for example,
		// a present account with the flag true shows the register prompt instead.
		HaveBankingMethod = gk.BankAccount != null && gk.HasDefaultBankAccount is false;

		if (HaveBankingMethod)
		{
			if (isArgentinian)
			{
				BankAccountMessage = _loc["MyWalletTransferInfoBankAccountText"];
				ConfigureBankAccountDisplay(gk);
				PixKeyVisible = false;
				SelectPixText = string.Empty;
			}
			else
			{
				// Check if user has PIX account
				if (gk.BankAccount?.PixKey is not null)
				{
					BankAccountMessage = _loc["MyWalletTransferInfoPixKeyText"];
					SelectBankText = _loc["RegisterBankAccountButtonText"];
					SelectPixText = "Alterar chave pix";
					PixKey = gk.BankAccount.PixKey;
					PixKeyVisible = true;
					BankAccountVisible = false;
				}
				else
				{
					// Traditional bank account
					BankAccountMessage = _loc["MyWalletTransferInfoBankAccountText"];
					ConfigureBankAccountDisplay(gk);
					SelectBankText = _loc["ChangeBankAccountAction"];
					SelectPixText = "Cadastrar chave pix";
					BankAccountVisible = true;
					PixKeyVisible = false;
				}
			}
		}
		else
		{
			BankAccountMessage = _loc["WalletRegisterMethodPromptHtml"];
			SelectBankText = _loc["RegisterBankAccountButtonText"];

			if (isArgentinian)
			{
				SelectPixText = string.Empty;
				AddPixButtonVisible = false;
			}
			else
			{
				SelectPixText = "Cadastrar chave pix";
				AddPixButtonVisible = true;
			}
		}
	}

	private void ConfigureBankAccountDisplay(TordeVo.Models.GeneralApiModels.GoalkeeperModel gk)
	{
		Bank = gk.BankAccount.BankNumber + " - " + gk.BankAccount.BankName;
		// The check digit is appended after a dash only when present, e.g. branch "1234" with
		// check "5" gives "1234-5", and without a check digit just "1234".
		BranchNumber = gk.BankAccount.BranchNumber + (gk.BankAccount.BranchCheckNumber.HasValue() ? "-" + gk.BankAccount.BranchCheckNumber : "");
		AccountNumber = gk.BankAccount.AccountNumber + (gk.BankAccount.AccountCheckNumber.HasValue() ? "-"
														+ gk.BankAccount.AccountCheckNumber : "");

		var checking = _loc["BankAccountTypeChecking"];
		var savings = _loc["BankAccountTypeSavings"];
		// Any type other than Checking is shown with the savings label.
		AccountType = gk.BankAccount.Type == ApiEnums.BankAccountModelType.Checking ? checking : savings;

		SelectBankText = _loc["ChangeBankAccountAction"];
		BankAccountVisible = true;
	}

	private async Task SelectBank()
	{
		using (Execute.Block(this, null))
		{
			// The current bank is passed as the "Bank" parameter when a method exists, otherwise
			// null; in the PIX case BankAccount is non-null because HaveBankingMethod required it.
			var selectedPix = HaveBankingMethod ? new StaticData.BankCode(AppConfig.PrisaviaSettings.User.Current.Goalkeeper.BankAccount.BankNumber, AppConfig.PrisaviaSettings.User.Current.Goalkeeper.BankAccount.BankName) : null;
			await NavigationService.NavigateExAsync(nameof(Views.Search.BanksPage), ("Bank", (object)selectedPix));
		}
	}

	void InputPix()
	{
		// PIX is not offered in the Argentinian locale, so the command does nothing there.
		if (LocaleHelper.IsArgentinian)
			return;

		PixEntryVisible = true;
		AddPixButtonVisible = false;
	}

	private async Task AddPixAccount()
	{
		if (LocaleHelper.IsArgentinian)
			return;

		// Only the PIX key is sent, with null as the first argument; a false result leaves every
		// field and flag unchanged.
		var validated = await _bankAccountService.SaveBankAccountAsync(null, this.PixKeyEntry);
		if (validated)
		{
			// The entry is hidden and the page is set to the same PIX display CheckBankingMethod
			// builds for a stored key, without rereading settings.
			PixEntryVisible = false;
			AddPixButtonVisible = true;
			BankAccountVisible = false;
			PixKeyVisible = true;

			BankAccountMessage = _loc["MyWalletTransferInfoPixKeyText"];
			SelectBankText = _loc["RegisterBankAccountButtonText"];
			SelectPixText = "Alterar chave pix";
			PixKey = this.PixKeyEntry;
			HaveBankingMethod = true;

			// Only a NotVerified goalkeeper is taken back: after a two second pause the page
			// navigates back and then shows the success toast.
			if (AppConfig.PrisaviaSettings.User.Current.Goalkeeper != null &&
				AppConfig.PrisaviaSettings.User.Current.Goalkeeper.Status == ApiEnums.GoalkeeperModelStatus.NotVerified)
			{
				await Task.Delay(2000);
				await NavigationService.GoBackAsync();
				await TordeVo.Services.AppDialogService.ShowToastSuccess("Chave pix cadastrada com sucesso!", 3);
			}
		}
	}
}
