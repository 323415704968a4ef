using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;
using TordeVo.Common.Extensions;
using TordeVo.Extensions;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services.ApiConnection.Interfaces;

namespace TordeVo.ViewModels.Convocation;

/// <summary>
/// A new credit card, checked by CreditCardValidator and handed back to the page that asked for it
/// as "CreditCard"; it is saved by the backend with the convocation it pays when RememberCreditCard is on.
/// </summary>
public partial class CreditCardRegisterPageViewModel : ViewModelBase
{
    private readonly IApiServices _apiServices;

    [ObservableProperty] private string _name;
    [ObservableProperty] private string _number;
    [ObservableProperty] private string _expiration;
    [ObservableProperty] private string _cvv;
    [ObservableProperty] private bool _rememberCreditCard;
    [ObservableProperty] private string _creditCardProvider;

    /// <summary>
    /// Set by the validator from Expiration (MM/AA), as the first day of that month.
    /// </summary>
    public DateTime? ExpirationDate { get; set; }

    public CreditCardRegisterPageViewModel(INavigationService navigationService, IApiServices apiServices) : base(navigationService)
    {
        _apiServices = apiServices;
    }

    public override async void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        var methods = await _apiServices.GetPaymentMethodsAsync();
        if (methods.Success)
            CreditCardProvider = methods.Result.CreditCardProvider;
    }

    [RelayCommand]
    private void ChangeRememberCard() => RememberCreditCard = !RememberCreditCard;

    [RelayCommand]
    private async Task Confirm()
    {
        using var _ = Execute.Block(this);
        if (!await this.IsValid<CreditCardValidator, CreditCardRegisterPageViewModel>())
            return;

        var number = Number.OnlyNumbers();
        var card = new CreditCardModel
        {
            HolderName = Name.Trim(), Number = number, Last4digits = number[^4..], ExpirationDate = ExpirationDate,
            Cvv = Cvv, Remember = RememberCreditCard, Provider = CreditCardProvider
        };
        await NavigationService.GoBackExAsync(nameof(CreditCardRegisterPageViewModel), ("CreditCard", card));
    }
}
