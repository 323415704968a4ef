/*
 * Loads the saved cards once, when the page is initialized. A chosen card goes back to the opener
 * through GoBackExAsync, with this view model's name and the card under "CreditCard". Adding a
 * card opens the register page. When that page comes back with a "CreditCard" parameter,
 * OnNavigatedTo sends it through the same select command, so the opener receives new and existing
 * cards in one way. Forgetting a card asks first, then calls the backend, and changes the list
 * only after the backend accepts.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;
using TordeVo.Controls;
using TordeVo.Extensions;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Views.Convocation;

namespace TordeVo.ViewModels.Convocation;

/// <summary>
/// The user's saved credit cards: a card chosen here, or a new one added, goes back to the page
/// that opened the list as "CreditCard"; a card can be forgotten.
/// </summary>
public partial class CreditCardsListPageViewModel : ViewModelBase
{
    private readonly IApiServices _apiServices;

    /// <summary>
    /// Filled whole by ReplaceRange on load. Cards then leave it one at a time after a successful
    /// forget, so the list follows the backend without a reload.
    /// </summary>
    [ObservableProperty] private AppObservableCollection<CreditCardModel> _creditCards = new();

    public CreditCardsListPageViewModel(INavigationService navigationService, IApiServices apiServices) : base(navigationService)
    {
        _apiServices = apiServices;
    }

    public override async void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        // A failed fetch leaves the list empty and shows the backend's message instead.
        var result = await _apiServices.GetAllCreditCardsAsync();
        if (result.Success)
            CreditCards.ReplaceRange(result.Result);
        else
            await AppDialogService.ShowErrorAsync(result.Message);
    }

    public override async void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);

        // A card added on the register page is passed on.
        if (parameters.GetNavigationMode() == NavigationMode.Back && parameters.ContainsKey("CreditCard"))
            await SelectCreditCard(parameters.GetValue<CreditCardModel>("CreditCard"));
    }

    [RelayCommand]
    private Task SelectCreditCard(CreditCardModel card)
        => NavigationService.GoBackExAsync(nameof(CreditCardsListPageViewModel), ("CreditCard", card));

    [RelayCommand]
    private Task AddCreditCard() => NavigationService.NavigateExAsync(nameof(CreditCardRegisterPage));

    [RelayCommand]
    private async Task ForgetCreditCard(CreditCardModel card)
    {
        // The disposable from Execute.Block lives until the method ends, including the early
        // return after a declined confirmation.
        using var _ = Execute.Block(this);
        // Only an explicit Yes goes on; any other popup result ends here without a backend call.
        if ((await AppDialogService.ConfirmAsync($"Esquecer o {card.NumberFinalText}?", "Cartões")).Result != PopupResult.Yes)
            return;

        // Id! and .Value assume every listed card has an id; a card with a null Id throws here
        // before any call.
        var result = await _apiServices.ForgetCreditCardAsync(card.Id!.Value);
        // The card is removed locally only on success, so a failure leaves it listed.
        if (result.Success)
            CreditCards.Remove(card);
        else
            await AppDialogService.ShowErrorAsync(result.Message);
    }
}
