/*
 * Drives the app's sign-up, forgot-password, terms and login screens end to end against an
 * in-process backend, then checks both the app's settings and the backend's stored account. Tests
 * reach pages through Prism navigation and act on them by tapping labelled controls through
 * Screen, or by setting view-model properties and running commands. Dialogs appear on the Mopups
 * popup stack. A test that triggers one keeps the command's task running, reads and closes the
 * dialog, and only then awaits the task. Each test makes its own e-mail and CPF so accounts never
 * clash in the shared backend, and settings a test alters are put back in a finally block.
 */
using DryIoc;
using Microsoft.Extensions.DependencyInjection;
using Mopups.Services;
using PhoneHost;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Controls;
using TordeVo.Helpers;
using TordeVo.ViewModels.Auth;
using TordeVo.ViewModels.Register;
using TordeVo.Views.Auth;
using TordeVo.Views.Common;
using TordeVo.Views.Register;

namespace TordeVo.Tests;

/// <summary>
/// Every class in the "app" collection shares one AppFixture, and xUnit runs tests of one
/// collection one at a time, which these tests need since they share the app's pages, settings and
/// popup stack.
/// </summary>
[Collection("app")]
public class RegisterTests(AppFixture app)
{
    /// <summary>
    /// The Db is resolved again on each access from the backend host's service provider.
    /// </summary>
    private TordeVoApi.Db Backend => app.Backend.Services.GetRequiredService<TordeVoApi.Db>();

    /// <summary>The backend's account of an e-mail, read under its lock (the app may be calling it meanwhile).</summary>
    private TordeVoApi.Account Account(string email)
    {
        // Single throws when the e-mail has no account or more than one, and its comparison is
        // case-sensitive, so the lower-case address the test generated has to be passed.
        lock (Backend.Gate)
            return Backend.Users.Single(u => u.Email == email);
    }

    private static async Task<LoginPage> OpenLoginAsync()
    {
        // The leading slash makes this an absolute Prism navigation, so the stack is replaced and
        // every test starts from a bare login page whatever the previous test left open.
        await AppFixture.Container.Resolve<INavigationService>().NavigateAsync("/NavigationPage/LoginPage", ("DoNotAutoStart", true));
        return await AppFixture.Showing<LoginPage>();
    }

    /// <summary>Waits for the app's dialog, reads it and closes it.</summary>
    private static async Task<string> DialogAsync()
    {
        // LastOrDefault picks the most recently pushed AlertDialog, which is the topmost one when
        // several are stacked.
        var dialog = await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.OfType<AlertDialog>().LastOrDefault());
        var text = Screen.Describe(dialog, []);
        // Tapping "Ok" pops the dialog, so a later DialogAsync call waits for a new one instead of
        // reading this one again.
        Assert.True(Screen.Tap(dialog, "Ok"));
        return text;
    }

    /// <summary>The register's first page filled in and sent, from the login's "Cadastre-se".</summary>
    private static async Task BasicDataAsync(string userType, string cpf, string gender = null)
    {
        // Screen.Tap returns false when no control with that text is found, so every tap is
        // asserted to catch a label that changed.
        Assert.True(Screen.Tap(await OpenLoginAsync(), "Cadastre-se"));
        var basic = await AppFixture.Showing<RegisterBasicPage>();
        var vm = Assert.IsType<RegisterBasicPageViewModel>(basic.BindingContext);
        (vm.UserType, vm.FullName, vm.Cpf) = (userType, "maria souza", cpf);
        // The view model title-cases the name as it is set: "maria souza" reads back as "Maria
        // Souza".
        Assert.Equal("Maria Souza", vm.FullName);
        // Only callers passing a gender open the drawer, because the option to tap exists only
        // once the drawer is shown.
        if (gender != null)
        {
            vm.ShowGenderDrawerCommand.Execute(null);
            Assert.True(Screen.Tap(basic, gender));
        }
        Assert.True(Screen.Tap(basic, "Tenho 18 anos ou mais"));
        Assert.True(Screen.Tap(basic, "Continuar"));
    }

    private static async Task<RegisterCredentialsPageViewModel> CredentialsAsync(string email)
    {
        var page = await AppFixture.Showing<RegisterCredentialsPage>();
        var vm = Assert.IsType<RegisterCredentialsPageViewModel>(page.BindingContext);
        (vm.Email, vm.Password, vm.Phone) = (email, "segredo1", "11987654321");
        return vm;
    }

    private static async Task AcceptTermsAsync(RegisterCredentialsPageViewModel vm)
    {
        // The command is not awaited, because it completes only after the terms dialog it opens is
        // answered, and that answer is the tap below.
        _ = vm.ShowTermsOfUsageCommand.ExecuteAsync(null);
        var terms = await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.OfType<WebViewDialog>().LastOrDefault());
        // The dialog's web views are loaded before its accept button is tapped.
        await Screen.LoadWebViews([terms]);
        Assert.True(Screen.Tap(terms, "Li e concordo"));
        // WaitFor treats null as "not yet", so the flag is mapped to true or null rather than to
        // false.
        Assert.True(await AppFixture.WaitFor(() => vm.AcceptedTermsOfUsage ? (bool?)true : null));
    }

    /// <summary>
    /// The "N" format gives 32 hex digits with no hyphens, which yields a new address on every
    /// call.
    /// </summary>
    private static string NewEmail() => $"cadastro{Guid.NewGuid():N}@mail.com";

    [Fact]
    public async Task Contractor_signs_up_with_the_address_of_its_cep_accepts_the_terms_and_is_logged_in()
    {
        await UiThread.Enter();
        var (email, cpf) = (NewEmail(), CpfGeneratorHelper.Gerar());
        await BasicDataAsync("Contratante", cpf);

        var address = await AppFixture.Showing<RegisterAddressPage>();
        var form = Screen.All(address).OfType<AddressFormView>().Single();
        // The CEP is typed without a hyphen, and the form looks it up by itself.
        form.ZipCode = "01310100";
        // City stays null until the lookup answers, so the number is set only after the street
        // data has arrived.
        await AppFixture.WaitFor(() => form.City);
        form.Number = "1000";
        Assert.True(Screen.Tap(address, "Continuar"));

        var vm = await CredentialsAsync(email);
        await AcceptTermsAsync(vm);
        Assert.True(Screen.Tap(AppFixture.CurrentPage!, "Próximo"));

        var success = await AppFixture.Showing<RegisterSuccessView>();
        Assert.True(PrisaviaSettings.Auth.IsLogged);
        Assert.Equal(email, PrisaviaSettings.User.Current.Email);
        Assert.False(PrisaviaSettings.IsGoalkeeper);
        var account = Account(email);
        // The latitude is compared exactly, so the backend's value for this CEP must match
        // -23.5614 to the last digit.
        Assert.Equal(("Avenida Paulista", "1000", "São Paulo", -23.5614), (account.Address.StreetName, account.Address.StreetNumber, account.Address.City, account.Address.Latitude));
        Assert.NotNull(account.TermsAccepted);

        Assert.True(Screen.Tap(success, "Continuar"));
        // HomePage is matched by type name because its type isn't referenced here.
        await AppFixture.WaitFor(() => AppFixture.CurrentPage?.GetType().Name == "HomePage" ? "" : null);
    }

    [Fact]
    public async Task Goalkeeper_signs_up_straight_to_the_credentials_when_the_address_is_skipped_and_the_goalkeeper_is_made()
    {
        await UiThread.Enter();
        // The feature dictionary is saved and replaced whole, so during the test the skip-address
        // flag is the only feature set.
        var features = PrisaviaSettings.Features.Items;
        PrisaviaSettings.Features.Items = new() { [PrisaviaFeatures.RegisterSkipAddress] = true };
        try
        {
            var email = NewEmail();
            await BasicDataAsync("Goalkeeper", CpfGeneratorHelper.Gerar(), "Feminino");

            var vm = await CredentialsAsync(email);
            await AcceptTermsAsync(vm);
            // Awaited directly, since no dialog is expected on this path and nothing has to be
            // tapped before it finishes.
            await vm.GoToNextPageCommand.ExecuteAsync(null);

            await AppFixture.Showing<RegisterSuccessView>();
            Assert.True(PrisaviaSettings.IsGoalkeeper);
            Assert.Equal(Models.Enums.ApiEnums.GoalkeeperModelGenre.Female, PrisaviaSettings.User.Current.Goalkeeper.Genre);
            // The address page was skipped, yet the backend account still carries a city,
            // "APPCITY".
            Assert.Equal("APPCITY", Account(email).Address.City);
        }
        finally
        {
            // Restored even if an assertion fails, since later tests in the collection read the
            // same settings.
            PrisaviaSettings.Features.Items = features;
        }
    }

    [Theory]
    [InlineData("CPF")]
    [InlineData("Email")]
    public async Task A_cpf_or_email_already_used_is_refused_with_the_app_message(string taken)
    {
        await UiThread.Enter();
        // An account made through the API supplies a CPF or e-mail that is already taken.
        var email = await ApiTests.RegisterAsync("segredo1");
        var cpf = taken == "CPF" ? Account(email).Cpf : CpfGeneratorHelper.Gerar();
        // Kept as a task, not awaited yet, so the refusal dialog can be read and closed first
        // whichever way the tap resolves.
        var next = BasicDataAsync("Contratante", cpf);

        if (taken == "CPF")
        {
            Assert.Contains("já foi cadastrado. Só é permitido um cadastro por CPF.", await DialogAsync());
            await next;
            // On the CPF refusal the flow stays on the first page.
            Assert.IsType<RegisterBasicPage>(AppFixture.CurrentPage);
            return;
        }

        await next;
        // Continuing with an empty address form must first be refused for the missing CEP.
        Assert.True(Screen.Tap(await AppFixture.Showing<RegisterAddressPage>(), "Continuar"));
        Assert.Contains(Loc("ValidationZipCodeRequiredMessage"), await DialogAsync());
        Screen.All(AppFixture.CurrentPage!).OfType<AddressFormView>().Single().SetAddress(new() { ZipCode = "01310-100", StreetName = "Avenida Paulista",
            StreetNumber = "1", District = "Bela Vista", City = "São Paulo", StateCode = "SP" }, false);
        Assert.True(Screen.Tap(AppFixture.CurrentPage!, "Continuar"));
        // The e-mail is typed in upper case, yet the refusal names the lower-case address the
        // account was made with.
        var vm = await CredentialsAsync(email.ToUpperInvariant());
        // This first attempt is refused for the unaccepted terms before the e-mail is checked.
        var refused = vm.GoToNextPageCommand.ExecuteAsync(null);
        Assert.Contains(Loc("ValidationTermsRequiredMessage"), await DialogAsync());
        await refused;
        // The flag is set directly instead of through the terms dialog, since only the e-mail
        // check is under test here.
        vm.AcceptedTermsOfUsage = true;
        refused = vm.GoToNextPageCommand.ExecuteAsync(null);
        Assert.Contains($"O e-mail {email} já foi cadastrado", await DialogAsync());
        await refused;
        Assert.IsType<RegisterCredentialsPage>(AppFixture.CurrentPage);
    }

    /// <summary>The app's text of a key; a text that is no key stands for itself.</summary>
    private static string Loc(string key) => AppFixture.Container.Resolve<LocalizationResourceManager.Maui.ILocalizationResourceManager>()[key] is { Length: > 0 } text ? text : key;

    [Fact]
    public async Task An_unknown_cep_is_reported_and_fills_nothing()
    {
        await UiThread.Enter();
        await BasicDataAsync("Contratante", CpfGeneratorHelper.Gerar());
        var form = Screen.All(await AppFixture.Showing<RegisterAddressPage>()).OfType<AddressFormView>().Single();

        // This CEP is typed with its hyphen, and the lookup finds nothing for it.
        form.ZipCode = "99999-000";

        Assert.Contains("Endereço não encontrado, verifique se o CEP está correto.", await DialogAsync());
        // A failed lookup leaves the form's city null.
        Assert.Null(form.City);
    }

    [Theory]
    [InlineData("email", "ForgotPasswordSuccessMessage")]
    [InlineData("cpf", "ForgotPasswordSuccessMessage")]
    [InlineData("ninguem@mail.com", "Não encontramos um cadastro com esses dados.")]
    [InlineData("123", "ForgotPasswordInvalidMessage")]
    public async Task Forgot_password_by_email_or_cpf_sends_a_new_password_and_an_unknown_one_gets_the_error(string typed, string expected)
    {
        await UiThread.Enter();
        var email = await ApiTests.RegisterAsync("segredo1");
        var cpf = Account(email).Cpf;
        Assert.True(Screen.Tap(await OpenLoginAsync(), "Esqueci minha senha"));
        var page = await AppFixture.Showing<ForgotPasswordPage>();
        var vm = Assert.IsType<ForgotPasswordPageViewModel>(page.BindingContext);

        // The stored CPF must be digits only or ToUInt64 throws. Parsing drops leading zeros and
        // the format pads back to 11 digits with the mask: 01234567890 becomes 1234567890, then
        // "012.345.678-90".
        vm.EmailOrCpf = typed switch { "email" => email, "cpf" => Convert.ToUInt64(cpf).ToString(@"000\.000\.000\-00"), _ => typed };
        Assert.True(Screen.Tap(page, "Enviar"));

        Assert.Contains(Loc(expected), await DialogAsync());
        bool mailed;
        // Mails are read under the same lock the backend's writers use.
        lock (Backend.Gate)
            mailed = Backend.Mails.Any(m => m.To == email);
        // A mail is sent exactly when the success message is shown; the unknown and malformed
        // entries must send none.
        Assert.Equal(expected == "ForgotPasswordSuccessMessage", mailed);
        // Only success leaves the page and returns to login, so only then is the login awaited.
        if (mailed)
            await AppFixture.Showing<LoginPage>();
    }

    [Fact]
    public async Task Terms_page_accepts_the_terms_for_the_logged_in_user_and_goes_back()
    {
        await UiThread.Enter();
        var email = await ApiTests.RegisterAsync("segredo1");
        // Signing in first gives the terms page a logged-in user whose acceptance the backend can
        // record.
        Assert.True(await AppFixture.Container.Resolve<Services.ApiConnection.Interfaces.IApiServices>().SignIn(email, "segredo1"));
        // The stack places TermsOfUsePage above LoginPage, which is where going back lands.
        await AppFixture.Container.Resolve<INavigationService>().NavigateAsync("/NavigationPage/LoginPage/TermsOfUsePage",
            ("DoNotAutoStart", true), ("IsAcceptTermsVisible", true));
        var page = await AppFixture.Showing<TermsOfUsePage>();
        Assert.EndsWith("/public/terms/use.html", await AppFixture.WaitFor(() => Assert.IsType<TermsOfUsePageViewModel>(page.BindingContext).TermsOfUseUrl));

        Assert.True(Screen.Tap(page, "Li e concordo"));

        await AppFixture.Showing<LoginPage>();
        Assert.NotNull(Account(email).TermsAccepted);
    }

    [Fact]
    public async Task Login_registers_the_device_loads_the_settings_keeps_the_campaign_starts_the_chat_and_goes_to_the_start()
    {
        await UiThread.Enter();
        var email = await ApiTests.RegisterAsync("segredo1");
        // A device's token is sent again only when it changed: this test starts as a new device.
        PrisaviaSettings.Session.PushToken = null;
        // Cleared so that the assertion below proves the login itself created a chat manager.
        PrisaviaSettings.Instances.ChatManagerInstance = null;
        // The deep link carries the campaign as a path segment and the source as the s query
        // value.
        PrisaviaSettings.DeepLink.FullLink = new Uri("https://tordevo.app/c/verao?s=insta");
        try
        {
            var vm = Assert.IsType<LoginPageViewModel>((await OpenLoginAsync()).BindingContext);
            (vm.UserName, vm.Password) = (email, "segredo1");
            await vm.LoginCommand.ExecuteAsync(null);

            var account = Account(email);
            Assert.NotEmpty(account.Devices);
            // The link's s=insta reaches the account as source "insta / link", and its path
            // segment "verao" as the campaign.
            Assert.Equal(("insta / link", "verao"), (account.UtmSource, account.UtmCampaign));
            Assert.True(AppConfigurations.ConvocationLevelOn);
            Assert.NotNull(PrisaviaSettings.Instances.ChatManagerInstance);
            await AppFixture.WaitFor(() => AppFixture.CurrentPage?.GetType().Name == "HomePage" ? "" : null);
        }
        finally
        {
            // Cleared in finally so that no later login picks up this campaign.
            PrisaviaSettings.DeepLink.Clear();
        }
    }
}
