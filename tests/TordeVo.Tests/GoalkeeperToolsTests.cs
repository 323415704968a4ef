/*
 * Drives a goalkeeper's own pages in the app against the test backend and checks what the backend
 * saved. UserAsync registers a user over HTTP with placeholder address values and gets a bearer
 * token with the password grant. For a goalkeeper it also creates the profile with a random
 * 12-character nickname. The returned User keeps that authorized client, so KeeperAsync can read
 * the saved goalkeeper. Tests log the same email into the app, open a page by navigation, act on
 * it through Screen taps and view model properties, and read alerts through AlertAsync. Dispose
 * clears the phone host's position and location permissions and restores the stored location
 * captured when the test instance was built.
 */
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Maui.Controls.Maps;
using Mopups.Services;
using PhoneHost;
using TordeVo.Controls;
using TordeVo.Helpers;
using TordeVo.ViewModels.Search;
using TordeVo.ViewModels.User;
using TordeVo.Views.Convocation;
using TordeVo.Views.Search;
using TordeVo.Views.User;
using Map = Microsoft.Maui.Controls.Maps.Map;

namespace TordeVo.Tests;

/// <summary>
/// A goalkeeper's own pages: bank account, convocation radius, quiz and share card.
/// </summary>
[Collection("app")]
public class GoalkeeperToolsTests(AppFixture app) : IDisposable
{
    /// <summary>
    /// One password serves every registered user, both for registration and for the token request.
    /// </summary>
    private const string Password = "segredo1";

    /// <summary>
    /// xUnit builds a new instance for each test, so this captures the stored location before the
    /// test can change it.
    /// </summary>
    private readonly Location? _knownLocation = TordeVo.AppConfig.PrisaviaSettings.User.CurrentLocation;

    /// <summary>The phone is put back where the other tests expect it: no position, no location permission.</summary>
    public void Dispose()
    {
        PhoneEssentials.Location = null;
        // Removes every granted permission whose name ends in "_LOCATION", which covers fine and
        // coarse location alike.
        Android.Content.Context.GrantedPermissions.RemoveWhere(p => p.EndsWith("_LOCATION"));
        TordeVo.AppConfig.PrisaviaSettings.User.CurrentLocation = _knownLocation;
    }

    public sealed record User(string Email, string Id, string NickName, HttpClient Http)
    {
        public async Task<JsonElement> KeeperAsync() => await Http.GetFromJsonAsync<JsonElement>("/api/goalkeeper/get");
    }

    /// <summary>A user registered as the app registers one who skips the address (its placeholder city), logged in on the backend.</summary>
    public static async Task<User> UserAsync(AppFixture app, bool goalkeeper)
    {
        var http = app.Backend.CreateClient();
        // A GUID in the address gives each call its own email, so registrations never collide on
        // the shared backend.
        var email = $"tools{Guid.NewGuid():N}@mail.com";
        (await http.PostAsJsonAsync("/api/register/user", new
        {
            FullName = goalkeeper ? "Gabriel Goleiro" : "Carlos Contratante", CPF = CpfGeneratorHelper.Gerar(), Email = email, Password,
            ConfirmPassword = Password, PhoneNumber = "11987654321",
            Address = new { CityName = "APPCITY", District = "APPDISTRICT", StateCode = "AC", StreetName = "APPSTREET", StreetNumber = "APPNUMBER", ZipCode = "99999-999" }
        })).EnsureSuccessStatusCode();
        // Password-grant token request, sent as a form with the new email and the shared password.
        var login = await http.PostAsync("/api/token", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "password", ["username"] = email, ["password"] = Password
        }));
        // With the access token as the default bearer header, every later request of this client
        // is authenticated as the new user.
        http.DefaultRequestHeaders.Authorization = new("Bearer", (await login.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("access_token").GetString());
        // "gol" plus the GUID's hex digits cut to 12 characters, which is "gol" and 9 hex digits.
        // Contractors get no nickname, so their NickName is null.
        var nick = goalkeeper ? $"gol{Guid.NewGuid():N}"[..12] : null;
        if (goalkeeper)
            (await http.PostAsJsonAsync("/api/goalkeeper/create", new { Genre = "Male", NickName = nick })).EnsureSuccessStatusCode();
        // The user id is read from the profile endpoint rather than from the registration
        // response.
        return new User(email, (await http.GetFromJsonAsync<JsonElement>("/api/profile/get")).GetProperty("Id").GetString()!, nick!, http);
    }

    private async Task<User> LoggedInKeeperAsync()
    {
        var keeper = await UserAsync(app, true);
        await Match.LogInAsync(keeper.Email);
        return keeper;
    }

    /// <summary>
    /// Navigates to a path that starts from the root and asserts success, printing any exception.
    /// It then waits until the requested page type is current.
    /// </summary>
    public static async Task<TPage> OpenAsync<TPage>() where TPage : Page
    {
        var r = await Match.Navigation.NavigateAsync($"/NavigationPage/{typeof(TPage).Name}");
        Assert.True(r.Success, r.Exception?.ToString());
        return await AppFixture.WaitFor(() => AppFixture.CurrentPage as TPage);
    }

    /// <summary>
    /// Describes the page together with the popups currently stacked, so dialog text is part of the
    /// result.
    /// </summary>
    public static string Text(Page page) => Screen.Describe(page, MopupService.Instance.PopupStack);

    /// <summary>The text on screen with the app's alert, which is then closed.</summary>
    public static async Task<string> AlertAsync(Page page)
    {
        // The text is read while the alert is still open, so its message is included.
        var dialog = await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.OfType<AlertDialog>().LastOrDefault());
        var text = Text(page);
        Assert.True(Screen.Tap(dialog, "Ok"));
        // Waits until the alert has left the popup stack, so later waits do not find it again.
        await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.Contains(dialog) ? null : dialog);
        return text;
    }

    /// <summary>
    /// Goes from the account page through the bank list, picking the bank with the given code, and
    /// returns the view model of the registration page that opens.
    /// </summary>
    private static async Task<UserGoalkeeperBankAccountRegisterPageViewModel> PickBankAsync(string code)
    {
        Assert.True(Screen.Tap(await OpenAsync<UserGoalkeeperBankAccountPage>(), "Cadastrar conta bancária"));
        var page = await AppFixture.WaitFor(() => AppFixture.CurrentPage as BanksPage);
        var bank = await AppFixture.WaitFor(() => ((BanksPageViewModel)page.BindingContext).Banks.FirstOrDefault(b => b.Code == code));
        Assert.True(Screen.Tap(page, bank.Name));
        return (UserGoalkeeperBankAccountRegisterPageViewModel)(await AppFixture.WaitFor(() => AppFixture.CurrentPage as UserGoalkeeperBankAccountRegisterPage)).BindingContext;
    }

    [Fact]
    public async Task Bank_account_is_saved_after_picking_a_bank_and_a_wrong_check_digit_is_refused()
    {
        await UiThread.Enter();
        var keeper = await LoggedInKeeperAsync();
        var vm = await PickBankAsync("341");
        var register = AppFixture.CurrentPage!;
        Assert.Contains("341 - BANCO ITAÚ S.A.", Text(register));
        (vm.BranchNumber, vm.AccountNumber, vm.AccountDigit) = ("2545", "02366", "2");
        // The account type is picked by tapping it on screen.
        Assert.True(Screen.Tap(register, "Corrente"));
        Assert.True(Screen.Tap(register, "Salvar"));
        // Digit 2 is refused with this message, and the same account with digit 1 is saved.
        Assert.Contains("Dígito da conta inválido.", await AlertAsync(register));

        vm.AccountDigit = "1";
        Assert.True(Screen.Tap(register, "Salvar"));
        var account = await AppFixture.WaitFor(() => AppFixture.CurrentPage as UserGoalkeeperBankAccountPage);
        await AppFixture.WaitFor(() => Text(account).Contains("341 - BANCO ITAÚ S.A.") ? account : null);
        // The backend now holds the account number as typed.
        Assert.Equal("02366", (await keeper.KeeperAsync()).GetProperty("BankAccount").GetProperty("AccountNumber").GetString());
    }

    [Theory]
    [InlineData("001", "1234", "12345", "6", "Corrente", "Dígito da conta inválido.")]
    [InlineData("237", "0123", "1234567", "0", "Poupança", "Dígito da conta inválido.")]
    [InlineData("001", "1234", "", "", "Corrente", "Conta inválida.")]
    [InlineData("001", "1234", "12345", "5", null, "Selecione o tipo da conta.")]
    public async Task Bank_account_is_refused_with_the_validator_messages(string bank, string branch, string account, string digit, string? type, string message)
    {
        await UiThread.Enter();
        var keeper = await LoggedInKeeperAsync();
        var vm = await PickBankAsync(bank);
        (vm.BranchNumber, vm.AccountNumber, vm.AccountDigit) = (branch, account, digit);
        // A null type leaves the account type unpicked, which is the case the last row expects a
        // refusal for.
        if (type is not null)
            vm.SelectAccountTypeCommand.Execute(type);

        Assert.True(Screen.Tap(AppFixture.CurrentPage!, "Salvar"));

        Assert.Contains(message, await AlertAsync(AppFixture.CurrentPage!));
        // Every refused case expects the same stored account number, showing the refused form
        // saved nothing.
        Assert.Equal("0000000", (await keeper.KeeperAsync()).GetProperty("BankAccount").GetProperty("AccountNumber").GetString());
    }

    [Theory]
    [InlineData("52998224725", "529.982.247-25", "52998224725")]
    [InlineData("1198765432", "(11) 9876-5432", "1198765432")]
    [InlineData("goleiro@mail.com", "goleiro@mail.com", "goleiro@mail.com")]
    [InlineData("12345", "12345", null)]
    public async Task Pix_key_is_shown_in_its_format_and_saved_without_it(string typed, string shown, string? saved)
    {
        await UiThread.Enter();
        var keeper = await LoggedInKeeperAsync();
        var page = await OpenAsync<UserGoalkeeperBankAccountPage>();
        var vm = (UserGoalkeeperBankAccountPageViewModel)page.BindingContext;
        Assert.True(Screen.Tap(page, "Cadastrar chave pix"));
        Assert.True(vm.PixEntryVisible);
        // Setting the entry reformats it at once, so reading it back gives the displayed format.
        vm.PixKeyEntry = typed;
        Assert.Equal(shown, vm.PixKeyEntry);

        Assert.True(Screen.Tap(page, "OK"));

        // An unrecognised key gets an alert and nothing is saved. Otherwise the saved key is
        // shown.
        if (saved is null)
            Assert.Contains("Chave Pix inválida.", await AlertAsync(page));
        else
            await AppFixture.WaitFor(() => vm.PixKeyVisible ? vm : null);
        var account = (await keeper.KeeperAsync()).GetProperty("BankAccount");
        // The backend stores the key without formatting, and PixKey is absent when none was saved.
        Assert.Equal(saved, account.TryGetProperty("PixKey", out var key) ? key.GetString() : null);
    }

    [Fact]
    public async Task Radius_is_saved_around_the_phone_position_with_the_city_found_there()
    {
        await UiThread.Enter();
        var keeper = await LoggedInKeeperAsync();
        // The phone host reports this position to the app.
        PhoneEssentials.Location = new Location(-23.5614, -46.6559);
        var page = await OpenAsync<UserGoalkeeperConvocationRadiusPage>();
        var vm = (UserGoalkeeperConvocationRadiusPageViewModel)page.BindingContext;
        // No address yet: the page locates the phone, which asks the user first.
        await AppFixture.WaitFor(() => Phone.Activity.PermissionRequests.Any(r => r.Permissions.Any(p => p.EndsWith("_LOCATION"))) ? page : null);
        // The condition answers the permission prompt on every poll and returns UserPosition
        // either way, so the wait ends once the page has a position.
        await AppFixture.WaitFor(() => Phone.AnswerPermissions(true) ? vm.UserPosition : vm.UserPosition);

        vm.DistanceRadius = 12;
        var map = Screen.All(page).OfType<Map>().Single();
        // Changing the radius redraws the map circle, and the test waits for one of 12 km.
        await AppFixture.WaitFor(() => map.MapElements.OfType<Circle>().FirstOrDefault(c => c.Radius.Kilometers == 12));
        Assert.True(Screen.Tap(page, "Salvar"));

        await AppFixture.WaitFor(() => CommunityToolkit.Maui.Alerts.Toast.Shown.Any(t => t.Text == "Área de atuação atualizada!") ? vm : null);
        var saved = await keeper.KeeperAsync();
        Assert.Equal(12, saved.GetProperty("DistanceService").GetInt32());
        // City and state come from the phone's position, not from the placeholder address the user
        // registered with.
        Assert.Equal(("São Paulo", "SP", -23.5614), (saved.GetProperty("Address").GetProperty("City").GetString(),
            saved.GetProperty("Address").GetProperty("StateCode").GetString(), saved.GetProperty("Address").GetProperty("Latitude").GetDouble()));
    }

    [Fact]
    public async Task Radius_is_not_saved_without_a_position_when_the_phone_location_is_off()
    {
        await UiThread.Enter();
        var keeper = await LoggedInKeeperAsync();
        // With no position, the page has nothing to save around.
        PhoneEssentials.Location = null;
        var page = await OpenAsync<UserGoalkeeperConvocationRadiusPage>();

        Assert.True(Screen.Tap(page, "Salvar"));

        Assert.Contains("Toque no mapa para selecionar o local desejado.", await AlertAsync(page));
        // The radius stays at 0 because nothing was saved.
        Assert.Equal(0, (await keeper.KeeperAsync()).GetProperty("DistanceService").GetInt32());
    }

    /// <summary>
    /// Values outside the slider are saved at the nearest bound: 0 becomes 1 and 40 becomes 25.
    /// </summary>
    [Theory]
    [InlineData(0, 1)]
    [InlineData(40, 25)]
    public async Task Radius_stays_within_the_slider_bounds(int typed, int saved)
    {
        await UiThread.Enter();
        var keeper = await LoggedInKeeperAsync();
        PhoneEssentials.Location = new Location(-23.5614, -46.6559);
        var page = await OpenAsync<UserGoalkeeperConvocationRadiusPage>();
        var vm = (UserGoalkeeperConvocationRadiusPageViewModel)page.BindingContext;
        // Permission is granted without waiting for the request, so the page can locate the phone.
        Phone.AnswerPermissions(true);
        await AppFixture.WaitFor(() => vm.UserPosition);

        vm.DistanceRadius = typed;
        Assert.True(Screen.Tap(page, "Salvar"));

        // The wait condition is synchronous, so the HTTP read runs on Task.Run and its Result is
        // taken there, off the test's UI context.
        await AppFixture.WaitFor(() => Task.Run(keeper.KeeperAsync).Result.GetProperty("DistanceService").GetInt32() == saved ? vm : null);
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(1, false)]
    public async Task Quiz_is_approved_only_with_every_answer_right(int wrong, bool approved)
    {
        await UiThread.Enter();
        var keeper = await LoggedInKeeperAsync();
        var page = await OpenAsync<UserGoalkeeperQuizPage>();
        var vm = (UserGoalkeeperQuizPageViewModel)page.BindingContext;
        // Waits for all five questions and for the command to accept input.
        await AppFixture.WaitFor(() => vm.CanExecute && vm.Questions.Count == 5 ? vm : null);
        // Once loaded, the page nudges its carousel to the second question and back: no user answers before that.
        await Task.Delay(500);

        foreach (var question in vm.Questions.ToList())
        {
            var right = question.Answers[question.CorrectAnswerIndex];
            // Questions whose Id is at most wrong get a wrong answer. With wrong = 1, only
            // question 1 is missed, which matches the "1 questão" message.
            vm.SelectedAnswer = question.Id <= wrong ? question.Answers.First(a => a != right) : right;
            // The next button is tapped by whatever label it currently shows.
            Assert.True(Screen.Tap(page, vm.ButtonNextText));
        }

        if (approved)
        {
            // A full score shows a success popup, which must be closed with "Continuar".
            var success = await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.OfType<ConvocationSuccessView>().LastOrDefault());
            await AppFixture.WaitFor(() => Text(page).Contains("Parabéns, você acertou todas questões") ? page : null);
            Assert.True(Screen.Tap(success, "Continuar"));
        }
        else
            Assert.Contains("Você errou 1 questão, tá quase!", await AlertAsync(page));
        var saved = await keeper.KeeperAsync();
        // Approved or not, the backend records exactly one attempt.
        Assert.Equal((approved, 1), (saved.GetProperty("QuizzApproved").GetBoolean(), saved.GetProperty("QuizzCountTry").GetInt32()));
    }

    [Fact]
    public async Task Share_page_shows_the_card_from_its_link_and_copies_the_link()
    {
        await UiThread.Enter();
        var keeper = await LoggedInKeeperAsync();
        var page = await OpenAsync<UserGoalkeeperSharePage>();
        var vm = (UserGoalkeeperSharePageViewModel)page.BindingContext;

        await AppFixture.WaitFor(() => vm.HasImage ? vm : null);
        // The card's link ends with the goalkeeper's nickname.
        Assert.EndsWith($"/card/{keeper.NickName}.png", vm.UserUrl);
        Assert.Contains(vm.UserUrl, Text(page));
        Assert.Contains("[Instagram]", Text(page));
        // Fetching the link's path from the backend returns a PNG image.
        Assert.Equal("image/png", (await keeper.Http.GetAsync(new Uri(vm.UserUrl).PathAndQuery)).Content.Headers.ContentType?.MediaType);

        Assert.True(Screen.Tap(page, "Copiar link"));
        // The clipboard is polled until it holds the link.
        Assert.Equal(vm.UserUrl, await AppFixture.WaitFor(() => Clipboard.GetTextAsync().Result));
    }
}
