/*
 * Checks the logged-in user's account screens, namely the account summary, its pending details and
 * address, the password change, the profile, the photo upload and the account deletion, against
 * the shared in-process backend. Each test registers a fresh user through the API and signs in
 * with IApiServices, then opens a page through OpenAsync, which comes with Text and AlertAsync
 * from the statically imported GoalkeeperToolsTests. Changes are checked twice: in
 * PrisaviaSettings, which holds the app's current user and password, and by signing in again,
 * which reloads the user from the backend. Where an action raises a popup, the command's task is
 * started, the popup is answered, and the task is awaited afterwards.
 */
using DryIoc;
using Mopups.Services;
using PhoneHost;
using SkiaSharp;
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using TordeVo.Controls;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.ViewModels.User;
using TordeVo.Views.Auth;
using TordeVo.Views.Common;
using TordeVo.Views.User;
using static TordeVo.Tests.GoalkeeperToolsTests;

namespace TordeVo.Tests;

/// <summary>
/// Shares the app fixture with the other "app" tests, so none of them run at the same time as
/// these.
/// </summary>
[Collection("app")]
public class UserAccountTests(AppFixture app)
{
    /// <summary>
    /// Resolved again from the app container on each access.
    /// </summary>
    private static IApiServices Api => AppFixture.Container.Resolve<IApiServices>();

    /// <summary>
    /// A fresh account and sign-in make each test's user independent of the others; the e-mail is
    /// returned for later sign-ins.
    /// </summary>
    private static async Task<string> LogInNewUserAsync(string password = "segredo1")
    {
        var email = await ApiTests.RegisterAsync(password);
        Assert.True(await Api.SignIn(email, password));
        return email;
    }

    /// <summary>
    /// Picks the topmost popup of the given type on the Mopups stack and taps one of its buttons by
    /// its text.
    /// </summary>
    private static async Task TapPopupAsync<TPopup>(string button) where TPopup : Page
    {
        var popup = await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.OfType<TPopup>().LastOrDefault());
        Assert.True(Screen.Tap(popup, button));
    }

    [Fact]
    public async Task Account_page_shows_the_user_with_a_pending_mark_and_the_contractor_rows()
    {
        await UiThread.Enter();
        await LogInNewUserAsync();
        var page = await OpenAsync<UserAccountPage>();
        var vm = Assert.IsType<UserAccountPageViewModel>(page.BindingContext);

        Assert.Equal("Maria Souza", vm.FullName);
        // A newly registered user has unfinished details, so the summary shows the pending mark.
        Assert.True(vm.HasPendingAccountDetails);
        // This user is a contractor, so only the goalkeepers' block list row is shown.
        Assert.Contains("Goleiros bloqueados", Text(page));
        Assert.DoesNotContain("Contratantes bloqueados", Text(page));
    }

    [Fact]
    public async Task Account_details_list_the_pending_steps_and_the_address_saved_from_its_cep_completes_its_step()
    {
        await UiThread.Enter();
        await LogInNewUserAsync();
        var account = await OpenAsync<UserAccountPage>();
        Assert.True(Screen.Tap(account, "Dados cadastrais"));
        var details = await AppFixture.WaitFor(() => AppFixture.CurrentPage as UserAccountDetailsPage);
        var vm = Assert.IsType<UserAccountDetailsPageViewModel>(details.BindingContext);
        // The order matters: the test reaches the address item by index 2.
        Assert.Equal(["Dados pessoais", "Foto de perfil", "Endereço"], vm.AccountDetailsItems.Select(i => i.Title));
        Assert.True(vm.AccountDetailsItems[2].IsPending);

        Assert.True(Screen.Tap(details, "Endereço"));
        var page = await AppFixture.WaitFor(() => AppFixture.CurrentPage as UserAddressPage);
        var form = Screen.All(page).OfType<AddressFormView>().Single();
        form.ZipCode = "01310100";
        // Waiting on City ensures the CEP lookup has filled the street before the number is typed
        // and the form saved.
        await AppFixture.WaitFor(() => form.City);
        form.Number = "1000";
        Assert.True(Screen.Tap(page, "Salvar"));

        await AppFixture.WaitFor(() => AppFixture.CurrentPage as UserAccountDetailsPage);
        Assert.Equal(("Avenida Paulista", "1000", "São Paulo", "SP"), (PrisaviaSettings.User.Current.Address.StreetName,
            PrisaviaSettings.User.Current.Address.StreetNumber, PrisaviaSettings.User.Current.Address.City, PrisaviaSettings.User.Current.Address.StateCode));
        // The same view model instance is refreshed on return, so the item it already held now
        // reads complete.
        Assert.True(vm.AccountDetailsItems[2].IsComplete);
    }

    [Fact]
    public async Task Password_changes_after_the_validator_and_the_backend_accept_it()
    {
        await UiThread.Enter();
        var email = await LogInNewUserAsync();
        Assert.True(Screen.Tap(await OpenAsync<UserAccountPage>(), "Alterar senha"));
        var page = await AppFixture.WaitFor(() => AppFixture.CurrentPage as UserChangePasswordPage);
        var vm = Assert.IsType<UserChangePasswordPageViewModel>(page.BindingContext);

        (vm.CurrentPassword, vm.NewPassword, vm.ConfirmPassword) = ("errada1", "novasenha", "novasenha");
        Assert.True(Screen.Tap(page, "Atualizar"));
        Assert.Contains("A senha atual está incorreta.", await AlertAsync(page));

        vm.CurrentPassword = "segredo1";
        Assert.True(Screen.Tap(page, "Atualizar"));
        await AppFixture.WaitFor(() => AppFixture.CurrentPage as UserAccountPage);
        // The saved password follows the change, so the app's stored credentials stay usable.
        Assert.Equal("novasenha", PrisaviaSettings.User.Password);
        // The old password must fail before the new one is tried, since each sign-in replaces the
        // current session.
        Assert.False(await Api.SignIn(email, "segredo1"));
        Assert.True(await Api.SignIn(email, "novasenha"));
    }

    /// <summary>
    /// Each row breaks exactly one rule: an empty current password, a 5-character new one, or a
    /// confirmation that differs.
    /// </summary>
    [Theory]
    [InlineData("", "novasenha", "novasenha", "Informe sua senha atual")]
    [InlineData("segredo1", "curta", "curta", "Sua senha deve ter no mínimo 6 caracteres")]
    [InlineData("segredo1", "novasenha", "outrasenha", "Senha e confirmação devem ser iguais")]
    public async Task Password_validator_refuses_with_its_message(string current, string newPassword, string confirm, string message)
    {
        await UiThread.Enter();
        await LogInNewUserAsync();
        var page = await OpenAsync<UserChangePasswordPage>();
        var vm = Assert.IsType<UserChangePasswordPageViewModel>(page.BindingContext);
        (vm.CurrentPassword, vm.NewPassword, vm.ConfirmPassword) = (current, newPassword, confirm);

        Assert.True(Screen.Tap(page, "Atualizar"));

        Assert.Contains(message, await AlertAsync(page));
        // A refusal leaves the stored password as it was.
        Assert.Equal("segredo1", PrisaviaSettings.User.Password);
    }

    [Fact]
    public async Task Profile_saves_a_new_name_that_a_new_login_reads()
    {
        await UiThread.Enter();
        var email = await LogInNewUserAsync();
        var page = await OpenAsync<UserProfilePage>();
        var vm = Assert.IsType<UserProfilePageViewModel>(page.BindingContext);
        // OnlyNumbers strips the phone's display mask before comparing it to the registered
        // digits.
        Assert.Equal(("Maria Souza", "11987654321"), (vm.FullName, vm.Phone.OnlyNumbers()));

        Assert.True(Screen.Type(page, "FullName", "Maria Souza Lima"));
        Assert.True(Screen.Tap(page, "Salvar"));
        await AppFixture.WaitFor(() => PrisaviaSettings.User.Current.FullName == "Maria Souza Lima" ? "" : null);

        // A new sign-in reloads the user from the backend, proving the name was saved there and
        // not only locally.
        Assert.True(await Api.SignIn(email, "segredo1"));
        Assert.Equal("Maria Souza Lima", PrisaviaSettings.User.Current.FullName);
    }

    [Fact]
    public async Task Contractor_becomes_a_goalkeeper_whose_gender_saves_keeping_its_birth_date_and_bank_account()
    {
        await UiThread.Enter();
        await LogInNewUserAsync();
        var page = await OpenAsync<UserProfilePage>();
        var vm = Assert.IsType<UserProfilePageViewModel>(page.BindingContext);

        Assert.True(Screen.Tap(page, "Quero ser goleiro"));
        // Becoming a goalkeeper completes in the background; the view model's flag shows when it
        // has finished.
        await AppFixture.WaitFor(() => vm.IsGoalkeeper ? "" : null);
        Assert.True(vm.IsPendingGender);
        // Read before the save so the same account number can be expected after it.
        var bank = PrisaviaSettings.User.Current.Goalkeeper.BankAccount.AccountNumber;

        vm.ShowGenderDrawerCommand.Execute(null);
        vm.SelectGenderCommand.Execute("Feminino");
        await vm.SaveCommand.ExecuteAsync(null);

        var goalkeeper = PrisaviaSettings.User.Current.Goalkeeper;
        // The save must change only the gender and leave the existing birth date and bank account
        // as they were.
        Assert.Equal((TordeVo.Models.Enums.ApiEnums.GoalkeeperModelGenre.Female, new DateTime(1995, 5, 10), bank),
            (goalkeeper.Genre, PrisaviaSettings.User.Current.DateOfBirth, goalkeeper.BankAccount.AccountNumber));
    }

    [Theory]
    [InlineData("Maria", "11987654321", "Informe o seu nome completo")]
    [InlineData("Maria Souza", "1198765", "Informe um telefone válido")]
    public async Task Profile_refuses_what_its_rules_do_not_allow(string fullName, string phone, string message)
    {
        await UiThread.Enter();
        await LogInNewUserAsync();
        var page = await OpenAsync<UserProfilePage>();
        var vm = Assert.IsType<UserProfilePageViewModel>(page.BindingContext);
        (vm.FullName, vm.Phone) = (fullName, phone);

        // Not awaited yet, since the save waits on the alert that the test reads and closes first.
        var saving = vm.SaveCommand.ExecuteAsync(null);

        Assert.Contains(message, await AlertAsync(page));
        await saving;
        // A refused save leaves the user's name as it was registered.
        Assert.Equal("Maria Souza", PrisaviaSettings.User.Current.FullName);
    }

    [Fact]
    public async Task Picture_from_the_gallery_is_uploaded_and_shown()
    {
        await UiThread.Enter();
        await LogInNewUserAsync();
        // A unique temp name keeps runs from reusing an earlier picture.
        var photo = Path.Combine(Path.GetTempPath(), $"photo{Guid.NewGuid():N}.jpg");
        // A 40×30 red JPEG is written and its file closed before the page picks it up.
        using (var bitmap = new SKBitmap(40, 30))
        {
            bitmap.Erase(SKColors.Red);
            using var file = File.Create(photo);
            bitmap.Encode(SKEncodedImageFormat.Jpeg, 90).SaveTo(file);
        }
        // The picker hands back this file.
        PhoneEssentials.Photo = photo;

        var page = await OpenAsync<UserProfilePicturePage>();
        var vm = Assert.IsType<UserProfilePictureViewModel>(page.BindingContext);
        Assert.True(Screen.Tap(page, "Editar foto"));
        Assert.True(vm.IsShowingDrawer);
        // The button is found by its localized text, so the tap follows whatever the resource
        // says.
        Assert.True(Screen.Tap(page, AppFixture.Container.Resolve<LocalizationResourceManager.Maui.ILocalizationResourceManager>()["SelectPhotoButton"]));

        var url = await AppFixture.WaitFor(() => vm.ImageUrl);
        Assert.Equal(url, PrisaviaSettings.User.Current.ImageUrl);
        using var http = new HttpClient();
        // The uploaded image is downloaded and decoded; its 40×30 size must match what was picked.
        using var uploaded = SKBitmap.Decode(await http.GetByteArrayAsync(url));
        Assert.Equal((40, 30), (uploaded.Width, uploaded.Height));
    }

    [Fact]
    public async Task Account_is_deleted_with_its_password_and_can_no_longer_log_in()
    {
        await UiThread.Enter();
        var email = await LogInNewUserAsync();
        Assert.True(Screen.Tap(await OpenAsync<UserProfilePage>(), "Excluir conta"));
        var page = await AppFixture.WaitFor(() => AppFixture.CurrentPage as UserAccountDeletePage);
        var vm = Assert.IsType<UserAccountDeletePageViewModel>(page.BindingContext);

        vm.Password = "errada1";
        // The wrong password raises an alert; the task is awaited only after "Ok" closes it.
        var refused = vm.DeleteConfirmCommand.ExecuteAsync(null);
        await TapPopupAsync<AlertDialog>("Ok");
        await refused;
        // Signing in still works, so the refused attempt deleted nothing.
        Assert.True(await Api.SignIn(email, "segredo1"));

        vm.Password = "segredo1";
        var deleting = vm.DeleteConfirmCommand.ExecuteAsync(null);
        // The right password leads to a confirmation, and deletion goes ahead only after "Sim".
        await TapPopupAsync<ConfirmationDialog>("Sim");
        await deleting;

        await AppFixture.WaitFor(() => AppFixture.CurrentPage as LoginPage);
        // Deletion clears the stored credentials, and the backend then refuses the old login.
        Assert.False(PrisaviaSettings.Auth.HasCredentials);
        Assert.False(await Api.SignIn(email, "segredo1"));
    }
}
