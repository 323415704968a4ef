/*
 * End-to-end tests that drive the phone app's wallet screens against the backend held by the
 * shared fixture. Each test first enters the UI thread, builds an accepted match through the
 * backend API and logs a user in. It then opens the wallet from the account page, taps and types
 * on the screens, and answers each popup in turn. Checks read both the view models and the wallet
 * entries stored on the backend account, so a screen value and the ledger behind it must agree.
 */
using System.Globalization;
using DryIoc;
using Microsoft.Extensions.DependencyInjection;
using Mopups.Services;
using PhoneHost;
using TordeVo.CollectionsView;
using TordeVo.Controls;
using TordeVo.Services.ApiConnection;
using TordeVo.ViewModels.User;
using TordeVo.Views.User;
using TordeVoApi;

namespace TordeVo.Tests;

/// <summary>
/// xUnit runs the tests of one collection one after another, so they share a single AppFixture and
/// never drive the app at the same time.
/// </summary>
[Collection("app")]
public class WalletTests(AppFixture app)
{
    /// <summary>
    /// A goalkeeper named by a paid convocation (his share, 48, and cashback, 1.44, credited), with a bank account,
    /// logged in on the phone.
    /// </summary>
    private async Task<(Match Match, Account Keeper)> PaidKeeperAsync()
    {
        // The goalkeeper's bank account is registered through the API before login, because
        // balance transfers need one, as the contractor test shows.
        var match = await Match.AcceptedAsync(app);
        (await match.Send(HttpMethod.Put, "/api/goalkeeper/updatemybankaccount", match.Goalkeeper,
            new { BankNumber = "341", BranchNumber = "1234", AccountNumber = "56789", AccountCheckNumber = "0", Type = "Checking" })).EnsureSuccessStatusCode();
        // Login comes after all backend setup, so the app loads the finished state.
        await Match.LogInAsync(match.Goalkeeper);
        return (match, match.Account(match.Goalkeeper));
    }

    /// <summary>The wallet as the account page opens it, with its balances loaded.</summary>
    private static async Task<MyWalletPageViewModel> OpenWalletAsync()
    {
        await Match.Navigation.NavigateAsync("UserAccountPage");
        Assert.True(Screen.Tap(await AppFixture.WaitFor(() => AppFixture.CurrentPage as UserAccountPage), "Minha carteira"));
        var wallet = (MyWalletPageViewModel)(await AppFixture.WaitFor(() => AppFixture.CurrentPage as MyWalletPage)).BindingContext;
        // The page loads its balances asynchronously, so the wait yields null until all three are
        // filled. These waits treat null as "not yet".
        return await AppFixture.WaitFor(() => wallet.Available != null && wallet.CashbackBalance != null && wallet.CashbackMinimum > 0 ? wallet : null);
    }

    /// <summary>The text of the dialog on top, answered with the button given.</summary>
    private static async Task<string> AnswerAsync(string button)
    {
        // Only the topmost of the three dialog kinds counts. Its text is read before answering,
        // because answering closes it.
        var dialog = await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.LastOrDefault(p => p is AlertDialog or ConfirmationDialog or ConfirmationDragDialog));
        var text = Screen.Describe(dialog, []);
        // "swipe" is not a button name: it drags the confirm control of a drag dialog instead of
        // tapping.
        Assert.True(button == "swipe" ? Screen.Swipe(dialog, "Deslize para confirmar") : Screen.Tap(dialog, button));
        // Waiting for the dialog to leave the stack keeps the next call from finding this same
        // dialog again.
        await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.Contains(dialog) ? null : dialog);
        return text;
    }

    /// <summary>
    /// Debits are stored as negative amounts, so a single transfer of 48 sums to -48.
    /// </summary>
    private static double Sum(Account a, string type) => a.Wallet.Where(e => e.Type == type).Sum(e => e.Amount);

    [Fact]
    public async Task Wallet_shows_the_balances_of_a_paid_convocation_and_a_transfer_of_all_of_it_lowers_them()
    {
        await UiThread.Enter();
        var (_, keeper) = await PaidKeeperAsync();
        var wallet = await OpenWalletAsync();
        // These are 48 available, nothing pending and 1.44 cashback, matching the paid convocation
        // in the setup.
        Assert.Equal((48m, 0m, 1.44m), (wallet.Available, wallet.Pending, wallet.CashbackBalance));
        Assert.True(Screen.Tap(AppFixture.CurrentPage!, "CashbackHelpIcon"));
        // Only the text before the first placeholder brace is compared, since the rest is filled
        // in at run time.
        Assert.Contains(Match.Text("CashbackMinToUseFormat").Split('{')[0], await AnswerAsync("Ok"));

        Assert.True(Screen.Tap(AppFixture.CurrentPage!, "Saldo disponível"));
        // The confirmation offers the whole available balance, written in pt-BR currency.
        Assert.Contains("R$ 48,00", await AnswerAsync("Sim"));
        await AnswerAsync("Ok");

        await AppFixture.WaitFor(() => wallet.Available == 0 ? wallet : null);
        Assert.Equal(-48, Sum(keeper, "BankTransfer"));
    }

    [Fact]
    public async Task A_transfer_on_its_way_shows_the_banner_counting_down_to_its_release()
    {
        await UiThread.Enter();
        // A transfer requested through the API, not the screen, leaves money on its way, which the
        // banner reports.
        var (match, _) = await PaidKeeperAsync();
        (await match.Send(HttpMethod.Put, "/api/transfer/rescuebalance?value=10", match.Goalkeeper)).EnsureSuccessStatusCode();

        var wallet = await OpenWalletAsync();

        await AppFixture.WaitFor(() => wallet.IsBannerVisible ? wallet : null);
        Assert.Equal(Match.Text("TransferValueAvailableMessage").Split("{0}")[0], wallet.BannerPrefix);
        var countdown = Screen.All(AppFixture.CurrentPage!).OfType<CountdownView>().Single();
        // The release is just under a day away, so the view reads 0 days and 23 hours.
        Assert.Equal(("0", "23"), (countdown.Days, countdown.Hours));

        // A release time already past ends the countdown once: the banner goes, and no tick repeats it.
        var completed = 0;
        countdown.Completed += (_, _) => completed++;
        countdown.TargetUtc = DateTimeOffset.UtcNow.AddSeconds(-1);
        // The delay lets further ticks run, so a repeated completion would raise the count above
        // 1.
        await Task.Delay(1500);
        Assert.Equal((1, false), (completed, wallet.IsBannerVisible));
    }

    [Theory]
    [InlineData(0, 2000, null)]
    [InlineData(0, 900000, "Saldo insuficiente.")]
    [InlineData(6000, 550000, "Valor acima do limite diário de transferência.")]
    public async Task The_transfer_page_sends_its_cents_as_reais_and_the_backend_refuses_above_the_balance_or_the_limit(double credit, int cents, string? refusal)
    {
        await UiThread.Enter();
        var (_, keeper) = await PaidKeeperAsync();
        // The entry is added straight into the backend store under its gate, so it cannot race a
        // request the backend is serving.
        lock (app.Backend.Services.GetRequiredService<Db>().Gate)
            if (credit > 0) keeper.Wallet.Add(new WalletEntry { Id = 9000, Type = "Comission", Amount = credit, EventDate = DateTime.Now });
        await OpenWalletAsync();
        Assert.True(Screen.Tap(AppFixture.CurrentPage!, "Transferir saldo"));
        var page = await AppFixture.Showing<MyWalletTransferPage>();
        var transfer = (MyWalletTransferPageViewModel)page.BindingContext;
        // Typing before the page allows edits would be lost.
        await AppFixture.WaitFor(() => transfer.CanChangeRequestValue ? transfer : null);

        // The field takes cents as digits.
        Assert.True(Screen.Type(page, "RequestValue", cents.ToString()));
        Assert.True(Screen.Tap(page, "Transferir saldo"));
        // The confirmation shows cents / 100 in pt-BR, so 2000 appears as R$ 20,00.
        Assert.Contains((cents / 100m).ToString("C", CultureInfo.GetCultureInfo("pt-BR")), await AnswerAsync("Sim"));

        Assert.Contains(refusal ?? "solicitada", await AnswerAsync("Ok"));
        // A refused request leaves no BankTransfer entry. A successful one records -20.0 for 2000
        // cents.
        Assert.Equal(refusal == null ? -cents / 100.0 : 0, Sum(keeper, "BankTransfer"));
    }

    [Fact]
    public async Task History_lists_the_entries_of_the_chosen_month_and_shows_their_detail()
    {
        await UiThread.Enter();
        var (match, _) = await PaidKeeperAsync();
        (await match.Send(HttpMethod.Put, "/api/transfer/rescuebalance?value=10", match.Goalkeeper)).EnsureSuccessStatusCode();
        await OpenWalletAsync();
        Assert.True(Screen.Tap(AppFixture.CurrentPage!, "Extrato da carteira"));
        var page = await AppFixture.Showing<MyWalletHistoryPage>();
        var history = (MyWalletHistoryPageViewModel)page.BindingContext;
        WalletEntryModelTypeApp[] Kinds() => history.UserTransactionsDisplay.Select(e => e.Item.EntryType).ToArray();
        // The three entries are the keeper's share, the cashback and the rescued transfer.
        await AppFixture.WaitFor(() => Kinds().Length == 3 ? history : null);
        // The list runs newest first, and the transfer was made last.
        Assert.Equal(WalletEntryModelTypeApp.BankTransfer, Kinds()[0]);
        // Order sorts by enum value, so this checks which kinds are present, not their display
        // order.
        Assert.Equal([WalletEntryModelTypeApp.Comission, WalletEntryModelTypeApp.BankTransfer, WalletEntryModelTypeApp.Cashback], Kinds().Order());

        // This gives the next month number in 1..12. May (5) gives 6, and December (12) wraps to
        // 1. Months is indexed from zero, hence the -1.
        var other = DateTime.Today.Month % 12 + 1;
        Assert.True(Screen.Tap(page, history.Months[other - 1].Name!));
        // The selected month is checked too, so an empty list seen before the switch does not
        // pass.
        await AppFixture.WaitFor(() => Kinds().Length == 0 && history.SelectedMonth == other ? history : null);
        Assert.True(Screen.Tap(page, history.Months[DateTime.Today.Month - 1].Name!));
        await AppFixture.WaitFor(() => Kinds().Length == 3 ? history : null);

        Assert.True(Screen.Tap(page, "Transferência bancária"));
        // The detail dialog names the bank of the account registered in the setup.
        Assert.Contains("Transferência para BANCO ITAÚ S.A.", await AnswerAsync("Ok"));
    }

    [Theory]
    [InlineData(1, 1, 0)]
    [InlineData(10, 1.44, 8.56)]
    public async Task A_voucher_takes_the_cashback_first_then_the_wallet_as_its_slider_splits_it(double value, double cashback, double wallet)
    {
        await UiThread.Enter();
        var (_, keeper) = await PaidKeeperAsync();
        await OpenWalletAsync();
        Assert.True(Screen.Tap(AppFixture.CurrentPage!, "Gerar cupom na Velvobex"));
        var page = await AppFixture.Showing<WalletVoucherRequestPage>();
        var voucher = (WalletVoucherRequestPageViewModel)page.BindingContext;
        await AppFixture.WaitFor(() => voucher.CanEdit ? voucher : null);

        // The invariant culture keeps a decimal point in the typed text.
        Assert.True(Screen.Type(page, "VoucherValue", value.ToString(CultureInfo.InvariantCulture)));
        Assert.Equal(((decimal)cashback, (decimal)wallet), (voucher.CashbackUsed, voucher.WalletUsed));
        Assert.True(Screen.Tap(page, "Gerar cupom"));
        await AnswerAsync("swipe");

        // The wait returns once a voucher code exists, meaning the backend issued it.
        await AppFixture.WaitFor(() => voucher.VoucherCode);
        // Sums are rounded to cents, because double additions can leave small remainders.
        Assert.Equal((-cashback, -wallet), (Math.Round(Sum(keeper, "CashbackUse"), 2), Math.Round(Sum(keeper, "Payment"), 2)));
    }

    [Fact]
    public async Task A_contractor_asks_for_the_refund_of_a_cancelled_convocation_the_wallet_reloads_and_opens_the_cards()
    {
        await UiThread.Enter();
        var match = await Match.AcceptedAsync(app);
        (await match.Send(HttpMethod.Put, $"/api/convocation/suspend?id={match.ConvocationId}&reason=chuva", match.Contractor)).EnsureSuccessStatusCode();
        await Match.LogInAsync(match.Contractor);
        var wallet = await OpenWalletAsync();
        Assert.Equal(60m, wallet.Available);
        // The available balance goes to a goalkeeper's bank account: a contractor is told he has none.
        Assert.True(Screen.Tap(AppFixture.CurrentPage!, "Saldo disponível"));
        Assert.Contains(Match.Text("BankAccountNotRegisteredMessage"), await AnswerAsync("Ok"));

        Assert.True(Screen.Tap(AppFixture.CurrentPage!, "Reembolso"));
        // The refund asks for a swipe, then reports the amount returned.
        await AnswerAsync("swipe");
        Assert.Contains("R$ 60,00", await AnswerAsync("Ok"));
        await AppFixture.WaitFor(() => wallet.Available == 0 ? wallet : null);

        Assert.True(Screen.Tap(AppFixture.CurrentPage!, "Meus cartões"));
        // After the refund, the cards button must open the card list page.
        await AppFixture.Showing<TordeVo.Views.Convocation.CreditCardsListPage>();
    }

    [Fact]
    public async Task A_coupon_cart_link_opens_the_voucher_page_with_the_purchase_cashback()
    {
        await UiThread.Enter();
        await PaidKeeperAsync();

        // The link is opened the way the phone hands one to the app, without tapping through the
        // wallet.
        Phone.OpenLink("https://links.example/fc/1001");

        var page = await AppFixture.Showing<WalletVoucherRequestPage>();
        var voucher = (WalletVoucherRequestPageViewModel)page.BindingContext;
        // The cashback percent arrives from the backend after the page opens, so the wait lasts
        // until it reads 5.
        await AppFixture.WaitFor(() => voucher.CashbackPercentual == 5 ? voucher : null);
        Assert.True(Screen.Tap(page, "Cashback"));
        Assert.Contains("5%", await AnswerAsync("Ok"));
    }
}
