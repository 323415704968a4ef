/*
 * Tests the two rating pages, the goalkeeper rating the contractor and the contractor rating the
 * goalkeeper, through their view models and the Mopups dialogs they show. Each command is started
 * without being awaited, its dialog is answered with AnswerDialogAsync, and only then is the
 * command awaited, since it waits on that dialog. Results are checked on the backend accounts
 * reached through Match.
 */
using System.Net.Http.Json;
using System.Text.Json;
using Mopups.Services;
using PhoneHost;
using Prism.Navigation;
using TordeVo.Controls;
using TordeVo.Models;
using TordeVo.Models.GeneralApiModels;
using TordeVo.ViewModels.Convocation;
using TordeVo.Views.Convocation;
using TordeVo.Views.Home;

namespace TordeVo.Tests;

[Collection("app")]
public class RateTests(AppFixture app)
{
    /// <summary>Taps a button of the dialog the app shows and returns the dialog's text.</summary>
    private static async Task<string> AnswerDialogAsync<TDialog>(string button) where TDialog : Page
    {
        // Takes the newest dialog of that type and reads its text before the tap, while it is
        // still shown. The method returns only once the popup has left the stack.
        var dialog = await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.OfType<TDialog>().LastOrDefault());
        var text = Screen.Describe(dialog, []);
        Assert.True(Screen.Tap(dialog, button));
        await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.Any(p => p == dialog) ? null : dialog);
        return text;
    }

    [Fact]
    public async Task After_the_match_the_goalkeeper_then_the_contractor_rate_each_other_from_the_home_and_a_missing_answer_is_refused()
    {
        await UiThread.Enter();
        var match = await Match.AcceptedAsync(app);
        await using var _ = await match.AfterTheMatchAsync();

        await Match.LogInAsync(match.Goalkeeper);
        Assert.True(Screen.Tap(AppFixture.CurrentPage!, Match.Text("RateButton")));
        var back = (ConvocationContratanteRatePageViewModel)(await AppFixture.Showing<ConvocationContratanteRatePage>()).BindingContext;
        Assert.Equal("Carlos Contratante", back.ContratanteName);
        back.Personality = 4;
        // A rating with only personality set is refused, with a dialog asking for the location
        // score; nothing is stored, so the contractor's score stays 0.
        var refused = back.ConfirmRateCommand.ExecuteAsync(null);
        Assert.Contains(Match.Text("ValidationLocationScoreRequiredMessage"), await AnswerDialogAsync<AlertDialog>("Ok"));
        await refused;
        Assert.Equal(0, match.Account(match.Contractor).Score);

        back.Local = 5;
        // He also wants to report the contractor: the support's WhatsApp opens once the rating is stored.
        back.WantsToDenounceContratanteValue = 1;
        // Cleared so the check below sees only links opened by this confirmation.
        PhoneEssentials.Opened.Clear();
        var confirm = back.ConfirmRateCommand.ExecuteAsync(null);
        await AnswerDialogAsync<ConfirmationDialog>(Match.Text("YesButton"));
        await confirm;
        await AppFixture.Showing<HomePage>();
        // With personality 4 and location 5, the contractor's stored score is 4.
        Assert.Equal(4, match.Account(match.Contractor).Score);
        Assert.Contains(PhoneEssentials.Opened, link => link.Contains("wa.me") || link.Contains("whatsapp"));

        await Match.LogInAsync(match.Contractor);
        Assert.True(Screen.Tap(AppFixture.CurrentPage!, Match.Text("RateButton")));
        var rate = (ConvocationGoalkeeperRatePageViewModel)(await AppFixture.Showing<ConvocationGoalkeeperRatePage>()).BindingContext;
        Assert.Equal("Gustavo Goleiro", rate.GoalkeeperName);
        (rate.HasShowedUpValue, rate.WasOnTimeValue, rate.WasUsingOfficialShirtValue, rate.Personality, rate.Skill) = (1, 1, 1, 5, 4);
        rate.Comments = "Pegou tudo";
        Assert.Equal(28, rate.Rate);
        confirm = rate.ConfirmRateCommand.ExecuteAsync(null);
        Assert.Contains("28", await AnswerDialogAsync<ConfirmationDialog>(Match.Text("YesButton")));
        await confirm;
        await AppFixture.Showing<HomePage>();
        // The rating is checked as stored: the first goalkeeper's Rate holds the total and the
        // comment, and his account score is 28 as well.
        var convocation = await (await match.Send(HttpMethod.Get, $"/api/convocation/get?id={match.ConvocationId}", match.Contractor)).Content.ReadFromJsonAsync<JsonElement>();
        var stored = convocation.GetProperty("Goalkeepers")[0].GetProperty("Rate");
        Assert.Equal(28, stored.GetProperty("TotalPoints").GetInt32());
        Assert.Equal("Pegou tudo", stored.GetProperty("Comments").GetString());
        Assert.Equal(28, match.Account(match.Goalkeeper).Score);
    }

    /// <summary>
    /// A -1 leaves a yes/no question unanswered and a 0 leaves a score unset. The messages are
    /// checked in the order attended, on time, shirt, personality, technique, so the first missing
    /// answer names the message.
    /// </summary>
    [Theory]
    [InlineData(-1, -1, -1, 0, 0, "ValidationAttendedRequiredMessage")]
    [InlineData(1, -1, 1, 3, 3, "ValidationOnTimeRequiredMessage")]
    [InlineData(1, 1, -1, 3, 3, "ValidationOfficialShirtRequiredMessage")]
    [InlineData(1, 1, 1, 0, 3, "ValidationPersonalityScoreRequiredMessage")]
    [InlineData(1, 1, 1, 3, 0, "ValidationTechniqueScoreRequiredMessage")]
    public async Task A_goalkeeper_rating_with_an_answer_missing_is_refused_with_its_message(int attended, int onTime, int shirt, int personality, int skill, string message)
    {
        await UiThread.Enter();
        // The goalkeeper card is built in memory and passed as the Goalkeeper parameter, so no
        // backend match is needed.
        var goalkeeper = new ContratanteConvocationCardGoalkeeper(1, new ConvocationGoalkeeperModel { Id = "gk", Name = "Gustavo" }, ContratanteConvocationCardStatus.WaitingGoalkeepersRate);
        await Match.Navigation.NavigateAsync("/NavigationPage/ConvocationGoalkeeperRatePage", new NavigationParameters { { "Goalkeeper", goalkeeper } });
        var rate = (ConvocationGoalkeeperRatePageViewModel)(await AppFixture.Showing<ConvocationGoalkeeperRatePage>()).BindingContext;
        (rate.HasShowedUpValue, rate.WasOnTimeValue, rate.WasUsingOfficialShirtValue, rate.Personality, rate.Skill) = (attended, onTime, shirt, personality, skill);

        var refused = rate.ConfirmRateCommand.ExecuteAsync(null);
        Assert.Contains(Match.Text(message), await AnswerDialogAsync<AlertDialog>("Ok"));
        await refused;
        // A refused rating never reaches the confirmation dialog.
        Assert.DoesNotContain(MopupService.Instance.PopupStack, p => p is ConfirmationDialog);
    }

    [Theory]
    [InlineData(2, true)]
    [InlineData(5, false)]
    public async Task A_goalkeeper_blocks_the_contractor_with_his_rating_unless_he_gave_him_full_marks(int contractorScore, bool blocked)
    {
        await UiThread.Enter();
        var match = await Match.AcceptedAsync(app);
        await using var _ = await match.AfterTheMatchAsync();
        await Match.LogInAsync(match.Goalkeeper);
        Assert.True(Screen.Tap(AppFixture.CurrentPage!, Match.Text("RateButton")));
        var rate = (ConvocationContratanteRatePageViewModel)(await AppFixture.Showing<ConvocationContratanteRatePage>()).BindingContext;
        rate.Personality = 1;
        // The block answer is set while the score is 1 and the score is changed afterwards, so
        // CanAddToBlackList is read for the final score: 2 allows the block, 5 does not.
        rate.ShouldBlockContratanteValue = 1;
        (rate.Personality, rate.Local) = (contractorScore, 3);
        Assert.Equal(blocked, rate.CanAddToBlackList);

        var confirm = rate.ConfirmRateCommand.ExecuteAsync(null);
        await AnswerDialogAsync<ConfirmationDialog>(Match.Text("YesButton"));
        // When the block applies, an alert naming the contractor follows the confirmation.
        if (blocked)
            Assert.Contains("Carlos Contratante", await AnswerDialogAsync<AlertDialog>("Ok"));
        await confirm;
        // The goalkeeper's Blocked list holds the contractor's id only when the block applied.
        Assert.Equal(blocked, match.Account(match.Goalkeeper).Blocked.Contains(match.Account(match.Contractor).Id));
    }
}
