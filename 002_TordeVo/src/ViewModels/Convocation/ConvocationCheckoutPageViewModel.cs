/*
 * Builds the payment choices for the convocation passed in, lets the user pick or swap a card, and
 * sends the whole convocation with the chosen payment to the API. Initialize fills the methods and
 * the cashback state; OnNavigatedTo applies what the card pages return; the cashback switch
 * reprices the total; Confirm turns ConvocationDetails into the create request and routes to Pix
 * checkout or the start. _hasSavedCreditCards, reset whenever the card entry is rebuilt, decides
 * which card page opens.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Extensions;
using TordeVo.Models.Enums.ApiEnums;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;
using TordeVo.Services.ApiConnection;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Views.Convocation;

namespace TordeVo.ViewModels.Convocation;

/// <summary>
/// Pays the convocation of "ConvocationDetails": by credit card (a saved one or a new one) or by Pix,
/// less the cashback balance when the user has the minimum and chooses to use it. A card payment
/// goes to the start; a Pix payment to PixCheckoutPage, over the home, with the code to pay.
/// </summary>
public partial class ConvocationCheckoutPageViewModel : ViewModelBase
{
    private readonly IApiServices _apiServices;
    private bool _hasSavedCreditCards;

    [ObservableProperty] private ConvocationDetailModel _convocationDetails;
    [ObservableProperty] private AppObservableCollection<PaymentMethod> _paymentMethods = new();
    [ObservableProperty] private PaymentMethod _selectedPaymentMethod;
    [ObservableProperty] private decimal _cashbackBalance;
    [ObservableProperty] private bool _canUseCashback;
    [ObservableProperty] private bool _useCashback;
    [ObservableProperty] private decimal _priceToPay;

    public ConvocationCheckoutPageViewModel(INavigationService navigationService, IApiServices apiServices)
        : base(navigationService)
    {
        _apiServices = apiServices;
    }

    public override async void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        ConvocationDetails = parameters.GetValue<ConvocationDetailModel>(nameof(ConvocationDetails));
        // Until cashback is switched on, the full total is due.
        PriceToPay = ConvocationDetails.PriceTotal;

        var methods = await _apiServices.GetPaymentMethodsAsync();
        if (!methods.Success)
        {
            await AppDialogService.ShowErrorAsync(methods.Message);
            return;
        }
        // A failed card fetch counts as an empty list, so the page still offers the card
        // placeholder.
        if (methods.Result.CreditCard)
        {
            var cards = await _apiServices.GetAllCreditCardsAsync();
            PaymentMethods.Add(CreditCardMethod(cards.Success ? cards.Result : []));
        }
        if (methods.Result.Pix)
            PaymentMethods.Add(new PaymentMethod { Name = "Pix", CanReplace = false });
        // With both methods on, the card entry comes first and starts selected; with neither, the
        // selection stays null and Confirm does nothing.
        SelectedPaymentMethod = PaymentMethods.FirstOrDefault();

        // The cashback pays part of the convocation once the balance reaches the minimum.
        var balance = await _apiServices.GetCashbackBalanceAsync();
        var minimum = await _apiServices.GetPaymentMinAsync();
        // If either call fails, the balance stays 0 and cashback stays off. Example: balance 30
        // with minimum 20 allows it; balance 15 with minimum 20 does not.
        if (balance.Success && minimum.Success)
        {
            CashbackBalance = (decimal)balance.Result;
            CanUseCashback = CashbackBalance > 0 && balance.Result >= minimum.Result;
        }
    }

    /// <summary>The card the page offers: the first saved one, else a "Cartão de crédito" whose tap opens the card page.</summary>
    private PaymentMethod CreditCardMethod(ICollection<CreditCardModel> cards)
    {
        // Rebuilding the entry also decides whether ChangeCreditCard opens the card list or the
        // register page.
        _hasSavedCreditCards = cards.Count > 0;
        return _hasSavedCreditCards
            ? new PaymentMethod(cards.First())
            : new PaymentMethod { Icon = "resource://TordeVo.Resources.creditcard1.svg", Name = "Cartão de crédito" };
    }

    public override async void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);
        // Only a return from another page, such as the card pages, can bring a card to apply.
        if (parameters.GetNavigationMode() != NavigationMode.Back)
            return;

        // Finds the first entry marked CanReplace; the Pix entry never is.
        var index = PaymentMethods.IndexOf(PaymentMethods.FirstOrDefault(m => m.CanReplace));
        // The card chosen or added on the card pages takes the card's place among the methods.
        if (parameters.GetValue<CreditCardModel>("CreditCard") is { } card)
            PaymentMethods[index] = SelectedPaymentMethod = new PaymentMethod(card);
        // A saved card forgotten on the card list gives its place to one still saved, as when the page loads.
        else if (index >= 0 && PaymentMethods[index].CreditCard?.Id is { } id
            && await _apiServices.GetAllCreditCardsAsync() is { Success: true } cards && cards.Result.All(c => c.Id != id))
        {
            var method = CreditCardMethod(cards.Result);
            // The new entry is selected only if the forgotten card was; a selected Pix stays
            // selected.
            if (SelectedPaymentMethod == PaymentMethods[index])
                SelectedPaymentMethod = method;
            PaymentMethods[index] = method;
        }
    }

    /// <summary>
    /// Takes off the balance up to the total, so the price never goes below zero. Example: total
    /// 100 and balance 30 gives 70; balance 150 gives 0; switching off gives 100 again.
    /// </summary>
    partial void OnUseCashbackChanged(bool value)
        => PriceToPay = ConvocationDetails.PriceTotal - (value ? Math.Min(CashbackBalance, ConvocationDetails.PriceTotal) : 0);

    [RelayCommand]
    private Task SelectPaymentMethod(PaymentMethod method)
    {
        SelectedPaymentMethod = method;
        // Tapping the card placeholder, which holds no card yet, opens the card pages at once.
        return method.CanReplace && method.CreditCard is null ? ChangeCreditCard() : Task.CompletedTask;
    }

    /// <summary>
    /// With saved cards the user picks from the list; without them, the user goes straight to
    /// registering one.
    /// </summary>
    [RelayCommand]
    private Task ChangeCreditCard()
        => NavigationService.NavigateExAsync(_hasSavedCreditCards ? nameof(CreditCardsListPage) : nameof(CreditCardRegisterPage));

    [RelayCommand]
    private async Task Confirm()
    {
        if (SelectedPaymentMethod is null)
            return;
        // The placeholder cannot pay, so Confirm sends the user to add a card instead.
        if (SelectedPaymentMethod.CanReplace && SelectedPaymentMethod.CreditCard is null)
        {
            await ChangeCreditCard();
            return;
        }

        // The block lasts until the method returns, through the using declaration, covering both
        // the request and the navigation.
        using var _ = Execute.Block(this);
        var details = ConvocationDetails;
        var card = SelectedPaymentMethod.CreditCard;
        // Goalkeepers marked IsRandom go as a count, the rest as ids: three goalkeepers with one
        // random give two ids and AmountRandomGoalkeepers 1. A selected method without a card
        // means Pix.
        var result = await _apiServices.CreateConvocationAsync(new ConvocationInboundModel
        {
            LocalId = details.PlaceDetails.Place.Id, FieldTypeId = details.PlaceDetails.FieldType.Id,
            Start = details.DateDetails.SelectedDateTime!.Value, Duration = details.DateDetails.SelectedDuration.DurationInMinutes,
            GoalkeepersIds = details.Goalkeepers.Where(g => !g.IsRandom).Select(g => g.Id).ToList(),
            AmountRandomGoalkeepers = details.Goalkeepers.Count(g => g.IsRandom),
            Level = details.PlaceDetails.Level, Gender = details.PlaceDetails.Gender, VoucherCode = details.VoucherCode,
            UrgencyFee = details.UrgencyFee, Comments = details.Observations, UseCashback = UseCashback,
            PaymentMethod = card is null ? ConvocationInboundModelPaymentMethod.Pix : ConvocationInboundModelPaymentMethod.CreditCard,
            CreditCard = card is null ? null : new CreditCardInboudModel
            {
                Id = card.Id, Number = card.Number, HolderName = card.HolderName, Remember = card.Remember,
                ExpirationDate = card.ExpirationDate?.DateTime, Provider = card.Provider
            }
        });
        // On failure the page stays open with the API's message, so the user can try again.
        if (!result.Success)
        {
            await AppDialogService.ShowErrorAsync(result.Message);
            return;
        }

        AnalyticsService.Instance.TrackEvent("Conversão", "Convocação", "ConvocationCheckoutConfirm");
        var confirm = result.Result;
        // The absolute path makes the stack the home with PixCheckoutPage over it, which gets the
        // Pix id, the code, the convocation id and the price.
        if (card is null)
            await NavigationService.NavigateExAsync($"/NavigationPage/HomePage/{nameof(PixCheckoutPage)}", ("PixId", confirm.PixId),
                ("PixCode", confirm.PixCode), ("ConvocationId", confirm.ConvocationId), ("Price", confirm.Price));
        else
            await AppUtils.GoToStart(NavigationService);
    }
}
