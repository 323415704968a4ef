/*
 * Covers registration and sign-in against the backend and the way IApiHandler turns failed calls
 * into localized messages for the user. RegisterAsync is also used by other test classes to make
 * fresh accounts through the app's own registration service. The error tests point a Refit client
 * at either a handler that always gives one fixed answer or a port with nothing behind it, and
 * then compare the handler's message with the localized texts.
 */
using System.Net;
using System.Text;
using DryIoc;
using LocalizationResourceManager.Maui;
using Mopups.Services;
using PhoneHost;
using Refit;
using TordeVo.AppConfig;
using TordeVo.Controls;
using TordeVo.Helpers;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services.ApiConnection;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Services.Interfaces;
using TordeVo.ViewModels.Auth;

namespace TordeVo.Tests;

[Collection("app")]
public class ApiTests(AppFixture app)
{
    private static ILocalizationResourceManager Loc => AppFixture.Container.Resolve<ILocalizationResourceManager>();

    internal static async Task<string> RegisterAsync(string password)
    {
        // The "N" format writes the Guid as 32 hex digits without hyphens, so each call gives an
        // address no other run has used on the shared backend.
        var email = $"user{Guid.NewGuid():N}@mail.com";
        var user = new UserInboundModel
        {
            FullName = "Maria Souza", CPF = CpfGeneratorHelper.Gerar(), DateOfBirth = new DateTime(1995, 5, 10), Email = email,
            Password = password, ConfirmPassword = password, PhoneNumber = "11987654321"
        };
        // Registration goes through the app's service, not directly to the backend, so its mapping
        // of the model is exercised as well.
        Assert.True(await AppFixture.Container.Resolve<IUserRegistrationService>().RegisterUserAsync(user, password, email));
        return email;
    }

    [Fact]
    public async Task Registered_user_logs_in_and_a_wrong_password_is_refused_with_the_app_message()
    {
        await UiThread.Enter();
        var email = await RegisterAsync("segredo1");

        Assert.True(await AppFixture.Container.Resolve<IApiServices>().SignIn(email, "segredo1"));
        Assert.Equal("Maria Souza", PrisaviaSettings.User.Current.FullName);

        var login = AppFixture.Container.Resolve<LoginPageViewModel>();
        login.UserName = email;
        login.Password = "errada1";
        // Not awaited yet: the login shows an error dialog and completes only after it is
        // dismissed, so the test taps Ok first and then awaits the result.
        var refused = login.ExecuteLogin(true);
        var dialog = await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.OfType<AlertDialog>().LastOrDefault());
        // The dialog text must include the localized login-failure message.
        Assert.Contains(Loc["LoginFailedMessage"], Screen.Describe(dialog, []));
        Assert.True(Screen.Tap(dialog, "Ok"));
        Assert.False(await refused);
    }

    [Theory]
    [InlineData(HttpStatusCode.BadRequest, "{\"Message\":\"The request is invalid.\",\"ModelState\":{\"model.Email\":[\"E-mail inválido\"]}}", "E-mail inválido")]
    [InlineData(HttpStatusCode.InternalServerError, "", "UnexpectedErrorTryAgainSupportFormat")]
    [InlineData(HttpStatusCode.Unauthorized, "", "SessionExpiredReconnectingTryAgainMessage")]
    public async Task ApiHandler_turns_error_answers_into_the_app_messages(HttpStatusCode status, string body, string expected)
    {
        await UiThread.Enter();
        // A 401 logs in again with the stored credentials before it reports.
        var email = await RegisterAsync("segredo1");
        // Signing in first stores credentials, which the 401 case needs to log in again before it
        // reports.
        Assert.True(await AppFixture.Container.Resolve<IApiServices>().SignIn(email, "segredo1"));
        // Every call through this client gets the same fixed status and body from Answer, whatever
        // the route.
        var api = RestService.For<IEndPoints>(new HttpClient(new Answer(status, body)) { BaseAddress = new Uri("http://answer.local") });

        var result = await AppFixture.Container.Resolve<IApiHandler>().RunAsync(() => api.GetProfileAsync(), new ApiHandlerOptions { ShowLoading = false });

        Assert.False(result.Success);
        // For a key ending in "Format" only the text before the first '{' is expected, since the
        // placeholders are filled in. Otherwise the localized text is used, unless the lookup
        // gives back the key itself, as with "E-mail inválido"; then the literal is expected.
        var message = expected.EndsWith("Format") ? Loc[expected].Split('{')[0] : Loc[expected] is var text && text != expected ? text : expected;
        Assert.Contains(message, result.Message);
    }

    [Fact]
    public async Task ApiHandler_reports_a_backend_out_of_reach_as_no_connection()
    {
        await UiThread.Enter();
        // Nothing listens on port 1 of the loopback address, so the connection fails before any
        // HTTP answer.
        var api = RestService.For<IEndPoints>(new HttpClient { BaseAddress = new Uri("http://127.0.0.1:1") });

        var result = await AppFixture.Container.Resolve<IApiHandler>().RunAsync(() => api.GetProfileAsync(), new ApiHandlerOptions { ShowLoading = false });

        Assert.False(result.Success);
        Assert.Equal(Loc["NoInternetCheckNetworkTryAgainMessage"], result.Message);
    }

    /// <summary>
    /// Answers every request at once with the given status and a JSON-typed body, linking the
    /// request so Refit can build its error from it.
    /// </summary>
    private sealed class Answer(HttpStatusCode status, string body) : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            => Task.FromResult(new HttpResponseMessage(status) { Content = new StringContent(body, Encoding.UTF8, "application/json"), RequestMessage = request });
    }
}
