using System.Net.Http.Json;
using System.Text.Json;
using DryIoc;
using Mopups.Services;
using PhoneHost;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Controls;
using TordeVo.ViewModels.Search;
using TordeVo.ViewModels.User;
using TordeVo.Views.Search;
using TordeVo.Views.User;

namespace TordeVo.Tests;

[Collection("app")]
public class GoalkeeperToolsTests(AppFixture app)
{
    /// <summary>A goalkeeper registered through the backend, logged in on the phone.</summary>
    private async Task<Match> GoalkeeperAsync()
    {
        var match = await Match.AcceptedAsync(app);
        await Match.LogInAsync(match.Goalkeeper);
        return match;
    }

    private static async Task<TPage> OpenAsync<TPage>() where TPage : Page
    {
        var result = await Match.Navigation.NavigateAsync($"/NavigationPage/{typeof(TPage).Name}");
        Assert.True(result.Success, result.Exception?.ToString());
        return await AppFixture.WaitFor(() => AppFixture.CurrentPage as TPage);
    }

    private static string Text(Page page) => Screen.Describe(page, MopupService.Instance.PopupStack);

    private static async Task<string> ErrorAsync(Page page)
    {
        var dialog = await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.OfType<AlertDialog>().LastOrDefault());
        var text = Text(page);
        Assert.True(Screen.Tap(dialog, "Ok"));
        await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.OfType<AlertDialog>().Any() ? null : dialog);
        return text;
    }

    [Fact]
    public async Task Bank_account_is_saved_after_picking_a_bank_and_a_wrong_check_digit_is_refused()
    {
        var match = await GoalkeeperAsync();
        var page = await OpenAsync<UserGoalkeeperBankAccountPage>();
        Assert.True(Screen.Tap(page, "Cadastrar conta bancária"));
        var banks = await AppFixture.WaitFor(() => AppFixture.CurrentPage as BanksPage);
        var banksVm = (BanksPageViewModel)banks.BindingContext;
        await banksVm.SelectBankCommand.ExecuteAsync(await AppFixture.WaitFor(() => banksVm.Banks.FirstOrDefault(b => b.Code == "341")));

        var register = await AppFixture.WaitFor(() => AppFixture.CurrentPage as UserGoalkeeperBankAccountRegisterPage);
        var vm = (UserGoalkeeperBankAccountRegisterPageViewModel)register.BindingContext;
        Assert.Equal("341", vm.SelectedBank.Code);
        (vm.BranchNumber, vm.AccountNumber, vm.AccountDigit) = ("2545", "02366", "2");
        Assert.True(Screen.Tap(register, "Corrente"));
        Assert.True(Screen.Tap(register, "Salvar"));
        Assert.Contains("Dígito da conta inválido.", await ErrorAsync(register));

        vm.AccountDigit = "1";
        Assert.True(Screen.Tap(register, "Salvar"));
        var account = await AppFixture.WaitFor(() => AppFixture.CurrentPage as UserGoalkeeperBankAccountPage);
        await AppFixture.WaitFor(() => Text(account).Contains("341 - BANCO ITAÚ S.A.") ? account : null);
        var keeper = await (await match.Send(HttpMethod.Get, "/api/goalkeeper/get", match.Goalkeeper)).Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal("02366", keeper.GetProperty("BankAccount").GetProperty("AccountNumber").GetString());
    }
}
