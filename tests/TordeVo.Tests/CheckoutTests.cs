/*
 * Walks a contractor's convocation from the details page through checkout, paying by credit card,
 * by Pix and with cashback, and checks both the screens and what the backend stored.
 * NewConvocationAsync makes a signed-in contractor with their own place and builds the details
 * model the details page expects. CheckoutAsync opens that page, fills in the observations and
 * continues to the checkout. The tests then tap on-screen texts through Screen, read view models
 * from the pages' binding contexts, and look at the backend's Db directly for the convocation, the
 * account's cards and the wallet. Card and wallet entries are sometimes added straight to the
 * backend account before the checkout loads them.
 */
using System.Globalization;
using DryIoc;
using Microsoft.Extensions.DependencyInjection;
using Mopups.Services;
using PhoneHost;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Controls;
using TordeVo.Convocation;
using TordeVo.Extensions;
using TordeVo.Helpers;
using TordeVo.Models;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services.ApiConnection;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Services.Interfaces;
using TordeVo.ViewModels.Convocation;
using TordeVo.ViewModels.Home;
using TordeVo.Views.Home;
using TordeVo.Views.Convocation;
using TordeVoApi;

namespace TordeVo.Tests;

[Collection("app")]
public class CheckoutTests(AppFixture app)
{
    private static IApiServices Api => AppFixture.Container.Resolve<IApiServices>();

    /// <summary>
    /// The backend's own data store, read and changed directly, outside the HTTP routes.
    /// </summary>
    private Db Backend => app.Backend.Services.GetRequiredService<Db>();

    /// <summary>
    /// A new contractor, logged in, with a place of their own; the details of a match there tomorrow
    /// with one random goalkeeper, as ConvocationPageViewModel hands them to the details page.
    /// </summary>
    private async Task<(Account Me, ConvocationDetailModel Details)> NewConvocationAsync()
    {
        // A Guid in the address gives every call a new contractor, so earlier tests' places, cards
        // and wallet entries are never found.
        var email = $"contratante{Guid.NewGuid():N}@mail.com";
        var user = new UserInboundModel
        {
            FullName = "Carlos Lima", CPF = CpfGeneratorHelper.Gerar(), DateOfBirth = new DateTime(1990, 1, 2), Email = email,
            Password = "segredo1", ConfirmPassword = "segredo1", PhoneNumber = "11987654321"
        };
        // Registering and signing in through the app's services makes this contractor the app's
        // current session for the screens that follow.
        Assert.True(await AppFixture.Container.Resolve<IUserRegistrationService>().RegisterUserAsync(user, "segredo1", email));
        Assert.True(await Api.SignIn(email, "segredo1"));
        var address = new AddressInboundModel { StreetName = "Rua A", StreetNumber = "10", District = "Centro", ZipCode = "01001000", CityName = "São Paulo", StateCode = "SP" };
        Assert.True((await Api.CreateLocalAsync(new LocalInboundModel { Name = "Arena Lima", Address = address })).Success);
        // The account is new, so the first place of its own is the one just created.
        var place = (await Api.GetMineLocalAsync()).Result.First();
        var fieldType = (await Api.GetAllFieldTypesAsync()).Result.First();
        // Tomorrow at 20:00, matching the "20:00" SelectedTime and the 60-minute duration used for
        // the price.
        var start = DateTime.Today.AddDays(1).AddHours(20);
        // The price the backend computes for this place, field type, start and duration, cast to
        // decimal for the model's total.
        var price = (decimal)(await Api.GetPriceAsync(place.Id!.Value, fieldType.Id!.Value, start, 60)).Result;
        return (Backend.Users.Single(u => u.Email == email), new ConvocationDetailModel
        {
            DateDetails = new DateTimeParameters { SelectedDate = start.Date, SelectedTime = "20:00", SelectedDateTime = start, SelectedDuration = new ConvocationDurationModel { DurationInMinutes = 60 } },
            PlaceDetails = new PlaceParameters { Place = new PlaceResult(place), FieldType = fieldType },
            Goalkeepers = new AppObservableCollection<GoalkeeperModel> { new() { Name = "Goleiro aleatório" } },
            PriceTotal = price
        });
    }

    /// <summary>The page once its list items are tappable: their commands bound as the lists fill in.</summary>
    private static Task<Page> Bound(Page page)
    {
        // The list items are the views that have a binding context of their own, not the page's;
        // the list is taken once, so items added later are not waited for.
        var items = Screen.All(page).OfType<View>().Where(v => v.BindingContext is { } item && item != page.BindingContext).ToList();
        // Ready when every tap gesture on those items and every button among them has a command
        // bound.
        return AppFixture.WaitFor(() => items.SelectMany(v => v.GestureRecognizers.OfType<TapGestureRecognizer>()).All(t => t.Command != null)
                                        && items.OfType<Button>().All(b => b.Command != null) ? page : null);
    }

    /// <summary>The details page as the convocation page opens it, confirmed: the checkout with its methods loaded.</summary>
    private static async Task<ConvocationCheckoutPageViewModel> CheckoutAsync(ConvocationDetailModel details)
    {
        var nav = AppFixture.Container.Resolve<INavigationService>();
        // The details model is passed under the "ConvocationDetails" key, the way the convocation
        // page hands it over.
        Assert.True((await nav.NavigateExAsync("/NavigationPage/ConvocationDetailsPage", ("ConvocationDetails", (object)details))).Success);
        var page = await AppFixture.Showing<ConvocationDetailsPage>();
        // The date shows as day/month followed by the label for tomorrow, since the start is set
        // for the next day.
        Assert.Contains($"{details.DateDetails.SelectedDate:dd/MM} (Amanhã)", Screen.Describe(page, []));
        // The spaces around the text let the tests check that the observations are trimmed.
        Assert.True(Screen.Type(page, "Observations", "  Campo 2  "));
        Assert.True(Screen.Tap(page, "Continuar"));
        var checkout = (ConvocationCheckoutPageViewModel)(await AppFixture.Showing<ConvocationCheckoutPage>()).BindingContext;
        // The checkout is usable only once both payment methods have loaded.
        await AppFixture.WaitFor(() => checkout.PaymentMethods.Count == 2 ? checkout : null);
        await Bound(AppFixture.CurrentPage!);
        return checkout;
    }

    private static async Task<string> DialogText()
    {
        // ToArray takes a snapshot of the popup stack before searching it, and the last alert or
        // confirmation dialog is the one on top.
        var dialog = await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.ToArray().LastOrDefault(p => p is AlertDialog or ConfirmationDialog));
        var text = Screen.Describe(dialog, []);
        // Taps Ok on an alert or, through the short-circuit, Sim on a confirmation; the text is
        // read before the tap closes the dialog.
        Assert.True(Screen.Tap(dialog, "Ok") || Screen.Tap(dialog, "Sim"));
        return text;
    }

    [Fact]
    public async Task Details_go_to_the_checkout_with_the_observations_trimmed()
    {
        await UiThread.Enter();
        var (_, details) = await NewConvocationAsync();

        var checkout = await CheckoutAsync(details);

        Assert.Same(details, checkout.ConvocationDetails);
        Assert.Equal("Campo 2", details.Observations);
        // With no cashback in use, the amount to pay equals the full price.
        Assert.Equal(details.PriceTotal, checkout.PriceToPay);
    }

    [Fact]
    public async Task A_new_card_is_checked_then_pays_and_is_remembered_and_the_convocation_waits_for_payment()
    {
        await UiThread.Enter();
        var (me, details) = await NewConvocationAsync();
        var checkout = await CheckoutAsync(details);

        // Choosing the card payment with no saved card opens the card registration page.
        Assert.True(Screen.Tap(AppFixture.CurrentPage!, "Cartão de crédito"));
        var register = await AppFixture.Showing<CreditCardRegisterPage>();
        Screen.Type(register, "Name", "Carlos Lima");
        // This number differs from the accepted one only in its last digit and must be refused as
        // invalid.
        Screen.Type(register, "Number", "4111 1111 1111 1112");
        // Year % 100 gives the current two-digit year, and adding 2 puts the expiry two years
        // ahead, so the date is never in the past.
        Screen.Type(register, "Expiration", $"12/{DateTime.Today.Year % 100 + 2}");
        Screen.Type(register, "Cvv", "123");
        Assert.True(Screen.Tap(register, "Lembrar dados do cartão"));
        Assert.True(Screen.Tap(register, "Confirmar"));
        Assert.Contains("Número inválido", await DialogText());
        var card = (CreditCardRegisterPageViewModel)register.BindingContext;
        // After the dialog is dismissed the confirm command must be able to run again before the
        // number is corrected.
        await AppFixture.WaitFor(() => card.ConfirmCommand.CanExecute(null) ? card : null);

        Screen.Type(register, "Number", "4111 1111 1111 1111");
        Assert.True(Screen.Tap(register, "Confirmar"));
        await AppFixture.Showing<ConvocationCheckoutPage>();
        // The newly registered card becomes the checkout's selected method.
        Assert.Equal("1111", checkout.SelectedPaymentMethod.CreditCard.Last4digits);

        Assert.True(Screen.Tap(AppFixture.CurrentPage!, "Pagar"));
        var stored = await AppFixture.WaitFor(() => Backend.Convocations.LastOrDefault(c => c.OwnerId == me.Id));
        // Paid by card, the convocation waits for payment authorization, has no Pix code and keeps
        // the trimmed observations.
        Assert.Equal(("WaitingPaymentAuthorization", "CreditCard", null, "Campo 2"), (stored.Status, stored.PaymentMethod, stored.PixCode, stored.Comments));
        Assert.False(stored.Paid);
        // The card was saved to the account because its details were to be remembered.
        Assert.Equal("1111", Assert.Single(me.Cards).Last4digits);
        // Paid by card, the app goes to the start: the home shows the convocation waiting for its payment.
        var home = (HomePageViewModel)(await AppFixture.Showing<HomePage>()).BindingContext;
        // The home card for this convocation must show that it is still waiting for payment
        // authorization.
        var shown = await AppFixture.WaitFor(() => home.Convocations.OfType<ContratanteConvocationCard>().FirstOrDefault(c => c.Id == stored.Id));
        Assert.Equal(ContratanteConvocationCardStatus.WaitingPaymentAuthorization, shown.Status);
    }

    [Fact]
    public async Task Pix_page_shows_the_code_and_its_qr_copies_shares_and_the_confirmation_push_closes_it()
    {
        await UiThread.Enter();
        var (me, details) = await NewConvocationAsync();
        await CheckoutAsync(details);
        Assert.True(Screen.Tap(AppFixture.CurrentPage!, "Pix"));
        Assert.True(Screen.Tap(AppFixture.CurrentPage!, "Pagar"));
        var page = await AppFixture.Showing<PixCheckoutPage>();
        var pix = (PixCheckoutPageViewModel)page.BindingContext;
        // The code the backend made for this convocation, compared below with what the page shows
        // and copies.
        var code = Backend.Convocations.Last(c => c.OwnerId == me.Id).PixCode;

        Assert.Contains(code, Screen.Describe(page, []));
        // Screen.Describe writes "(picture)" for an image, which here is the QR code.
        Assert.Contains("(picture)", Screen.Describe(page, []));
        // The QR image bytes must begin with these four bytes; the range [..4] slices the first
        // four.
        Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, pix.QrCodeBytes[..4]);
        Assert.True(Screen.Tap(page, "Copiar código"));
        Assert.Equal(code, await Clipboard.GetTextAsync());
        Assert.True(Screen.Tap(page, "Compartilhar"));
        // PhoneEssentials records what the app opens, and sharing records "share: " followed by
        // the shared text.
        Assert.Contains("share: " + code, PhoneEssentials.Opened);

        var firebase = (Plugin.Firebase.CloudMessaging.FirebaseCloudMessagingImplementation)Plugin.Firebase.CloudMessaging.CrossFirebaseCloudMessaging.Current;
        firebase.Receive(new Plugin.Firebase.CloudMessaging.FCMNotification { Title = "Nova mensagem" });
        // A push with any other title leaves the Pix page in place.
        Assert.Same(page, AppFixture.CurrentPage);
        firebase.Receive(new Plugin.Firebase.CloudMessaging.FCMNotification { Title = "Convocação PIX confirmada" });
        // The payment confirmation push closes the Pix page and returns to the home.
        await AppFixture.Showing<HomePage>();
    }

    /// <summary>From the checkout, `Trocar` lists the saved cards and card 4242 (the first) is forgotten; the list is returned.</summary>
    private static async Task<Page> ForgetCard4242Async()
    {
        Assert.True(Screen.Tap(AppFixture.CurrentPage!, "Trocar"));
        var page = await AppFixture.Showing<CreditCardsListPage>();
        // Waits until the saved card appears on the list before tapping.
        await AppFixture.WaitFor(() => Screen.Describe(page, []).Contains("Cartão de crédito final 4242") ? page : null);
        // The list's buttons must have their commands bound first; Esquecer belongs to the first
        // card, the one ending in 4242.
        Assert.True(Screen.Tap(await Bound(page), "Esquecer"));
        // The confirmation dialog names the card about to be forgotten, and DialogText accepts it
        // with Sim.
        Assert.Contains("Cartão de crédito final 4242", await DialogText());
        // The probe returns the page only once no text on it mentions 4242.
        await AppFixture.WaitFor(() => Screen.Describe(page, []).Contains("4242") ? null : page);
        return page;
    }

    [Fact]
    public async Task Saved_cards_are_listed_from_the_checkout_a_forgotten_one_is_gone_and_an_added_one_comes_back()
    {
        await UiThread.Enter();
        var (me, details) = await NewConvocationAsync();
        // Added straight to the backend account before the checkout loads, so the checkout finds
        // it as a saved card.
        me.Cards.Add(new CreditCard { Id = 1, HolderName = "Carlos Lima", Last4digits = "4242", Provider = "PagaLocal" });
        var checkout = await CheckoutAsync(details);
        Assert.Equal("4242", checkout.SelectedPaymentMethod.CreditCard.Last4digits);

        var page = await ForgetCard4242Async();
        // The card is removed on the backend too, not only from the list.
        Assert.Empty((await Api.GetAllCreditCardsAsync()).Result);

        Assert.True(Screen.Tap(page, "Adicionar cartão"));
        var register = await AppFixture.Showing<CreditCardRegisterPage>();
        Screen.Type(register, "Name", "Carlos Lima");
        Screen.Type(register, "Number", "5555 5555 5555 4444");
        Screen.Type(register, "Expiration", "12/40");
        Screen.Type(register, "Cvv", "321");
        Assert.True(Screen.Tap(register, "Confirmar"));
        await AppFixture.Showing<ConvocationCheckoutPage>();
        // Back on the checkout, the card just added is the selected method.
        Assert.Equal("4444", checkout.SelectedPaymentMethod.CreditCard.Last4digits);
    }

    [Fact]
    public async Task A_card_forgotten_on_the_list_gives_its_place_on_the_checkout_to_one_still_saved()
    {
        await UiThread.Enter();
        var (me, details) = await NewConvocationAsync();
        me.Cards.Add(new CreditCard { Id = 1, HolderName = "Carlos Lima", Last4digits = "4242", Provider = "PagaLocal" });
        me.Cards.Add(new CreditCard { Id = 2, HolderName = "Carlos Lima", Last4digits = "1111", Provider = "PagaLocal" });
        var checkout = await CheckoutAsync(details);
        var page = await ForgetCard4242Async();

        // Going back from the list makes the checkout reload its methods.
        page.SendBackButtonPressed();
        // The forgotten card's place goes to the one still saved, ending in 1111; the conditional
        // access allows a moment with no card selected.
        await AppFixture.WaitFor(() => checkout.SelectedPaymentMethod.CreditCard?.Last4digits == "1111" ? checkout : null);
        Assert.True(Screen.Tap(await AppFixture.Showing<ConvocationCheckoutPage>(), "Pagar"));
        // Paying with that card stores the convocation as paid by credit card.
        Assert.Equal("CreditCard", (await AppFixture.WaitFor(() => Backend.Convocations.LastOrDefault(c => c.OwnerId == me.Id))).PaymentMethod);
    }

    /// <summary>
    /// Each row breaks one field and expects that field's message; the last row is valid and
    /// expects no errors.
    /// </summary>
    [Theory]
    [InlineData("", "4111111111111111", "12/40", "123", "Informe o nome exatamente como está no cartão")]
    [InlineData("Ana", "4111111111111112", "12/40", "123", "Número inválido")]
    [InlineData("Ana", "4111111111111111", "01/20", "123", "Data de validade inválida")]
    [InlineData("Ana", "4111111111111111", "1240", "123", "Informe a data de validade no formato")]
    [InlineData("Ana", "4111111111111111", "12/40", "12", "O código de segurança deve conter pelo menos 3 números")]
    [InlineData("Ana", "4111111111111111", "12/40", "123", null)]
    public void Card_validator_refuses_each_wrong_field_with_its_message(string name, string number, string expiration, string cvv, string? message)
    {
        // Only the field values matter to the validator, so the first constructor argument is
        // null.
        var card = new CreditCardRegisterPageViewModel(null!, Api) { Name = name, Number = number, Expiration = expiration, Cvv = cvv };

        var errors = new CreditCardValidator().Validate(card).Errors;

        if (message is null) Assert.Empty(errors);
        else Assert.StartsWith(message, Assert.Single(errors).ErrorMessage);
    }

    /// <summary>
    /// A balance of 25 must make cashback available, and 10 must not.
    /// </summary>
    [Theory]
    [InlineData(25, true)]
    [InlineData(10, false)]
    public async Task Cashback_is_offered_from_the_minimum_and_pays_part_of_the_convocation(double balance, bool offered)
    {
        await UiThread.Enter();
        var (me, details) = await NewConvocationAsync();
        // A cashback entry on the backend wallet, added before the checkout loads its balance.
        me.Wallet.Add(new WalletEntry { Id = 900, Type = "Cashback", Amount = balance, EventDate = DateTime.Now });
        var checkout = await CheckoutAsync(details);
        // The balance loads asynchronously, so the checks below wait until it is above zero.
        await AppFixture.WaitFor(() => checkout.CashbackBalance > 0 ? checkout : null);

        Assert.Equal(offered, checkout.CanUseCashback);
        if (!offered) return;
        checkout.UseCashback = true;
        // The whole balance comes off the price: a price of 100 with a balance of 25 leaves 75 to
        // pay.
        Assert.Equal(details.PriceTotal - (decimal)balance, checkout.PriceToPay);

        Assert.True(Screen.Tap(AppFixture.CurrentPage!, "Pix"));
        Assert.True(Screen.Tap(AppFixture.CurrentPage!, "Pagar"));
        // Paid by Pix, the Pix page comes over the home with the code that carries the amount left to pay.
        var pix = (PixCheckoutPageViewModel)(await AppFixture.Showing<PixCheckoutPage>()).BindingContext;
        var stored = Backend.Convocations.Last(c => c.OwnerId == me.Id);
        Assert.Equal(stored.PixCode, pix.PixData);
        var amount = checkout.PriceToPay.ToString("0.00", CultureInfo.InvariantCulture);
        // The code holds "54", the amount's length as two digits and the amount: 75 to pay gives
        // "75.00", five characters, so "540575.00".
        Assert.Contains($"54{amount.Length:00}{amount}", stored.PixCode);
        // Cashback entries and their use must add up to zero within two decimal places, so the
        // whole balance was spent.
        Assert.Equal(0, me.Wallet.Where(e => e.Type is "Cashback" or "CashbackUse").Sum(e => e.Amount), 2);
        // The Pix page is pushed over the home, which is the first page of the navigation stack.
        Assert.IsType<HomePage>(AppFixture.CurrentPage!.Navigation.NavigationStack[0]);
    }
}
