using DryIoc;
using Mopups.Services;
using PhoneHost;
using Prism.Navigation;
using SkiaSharp;
using TordeVo.AppConfig;
using TordeVo.Controls;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.ViewModels.User;
using TordeVo.Views.Auth;
using TordeVo.Views.User;

namespace TordeVo.Tests;

[Collection("app")]
public class UserAccountTests(AppFixture app)
{
    private static IApiServices Api => AppFixture.Container.Resolve<IApiServices>();

    private static async Task<string> LogInNewUserAsync(string password = "segredo1")
    {
        var email = await ApiTests.RegisterAsync(password);
        Assert.True(await Api.SignIn(email, password));
        return email;
    }

    /// <summary>Opens a page as the app's own navigation does, and waits for it on screen.</summary>
    private static async Task<TPage> OpenAsync<TPage>() where TPage : Page
    {
        await AppFixture.Container.Resolve<INavigationService>().NavigateAsync($"/NavigationPage/{typeof(TPage).Name}");
        return await AppFixture.WaitFor(() => AppFixture.CurrentPage as TPage);
    }

    private static async Task TapPopupAsync<TPopup>(string button) where TPopup : Page
    {
        var popup = await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.OfType<TPopup>().LastOrDefault());
        Assert.True(Screen.Tap(popup, button));
    }

    [Fact]
    public async Task Picture_from_the_gallery_is_uploaded_and_shown()
    {
        await LogInNewUserAsync();
        var photo = Path.Combine(Path.GetTempPath(), $"photo{Guid.NewGuid():N}.jpg");
        using (var bitmap = new SKBitmap(40, 30))
        {
            bitmap.Erase(SKColors.Red);
            using var file = File.Create(photo);
            bitmap.Encode(SKEncodedImageFormat.Jpeg, 90).SaveTo(file);
        }
        PhoneEssentials.Photo = photo;

        var page = await OpenAsync<UserProfilePicturePage>();
        var vm = Assert.IsType<UserProfilePictureViewModel>(page.BindingContext);
        Assert.True(Screen.Tap(page, "Editar foto"));
        Assert.True(vm.IsShowingDrawer);
        Assert.True(Screen.Tap(page, AppFixture.Container.Resolve<LocalizationResourceManager.Maui.ILocalizationResourceManager>()["SelectPhotoButton"]));

        var url = await AppFixture.WaitFor(() => vm.ImageUrl);
        Assert.Equal(url, PrisaviaSettings.User.Current.ImageUrl);
        using var http = new HttpClient();
        using var uploaded = SKBitmap.Decode(await http.GetByteArrayAsync(url));
        Assert.Equal((40, 30), (uploaded.Width, uploaded.Height));
    }

    [Fact]
    public async Task Account_is_deleted_with_its_password_and_can_no_longer_log_in()
    {
        var email = await LogInNewUserAsync();
        var page = await OpenAsync<UserAccountDeletePage>();
        var vm = Assert.IsType<UserAccountDeletePageViewModel>(page.BindingContext);

        vm.Password = "errada1";
        var refused = vm.DeleteConfirmCommand.ExecuteAsync(null);
        await TapPopupAsync<AlertDialog>("Ok");
        await refused;
        Assert.True(await Api.SignIn(email, "segredo1"));

        vm.Password = "segredo1";
        var deleting = vm.DeleteConfirmCommand.ExecuteAsync(null);
        await TapPopupAsync<ConfirmationDialog>("Sim");
        await deleting;

        await AppFixture.WaitFor(() => AppFixture.CurrentPage as LoginPage);
        Assert.False(PrisaviaSettings.Auth.HasCredentials);
        Assert.False(await Api.SignIn(email, "segredo1"));
    }
}
