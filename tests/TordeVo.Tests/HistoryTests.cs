/*
 * Checks the history screen that the home menu opens, end to end against the backend. A match from
 * Match is rated by its contractor through the API, then the app is driven through the menu to the
 * history page and its view model is inspected. RateAsync must run before OpenAsync, because
 * OpenAsync waits for a non-empty list. The filter theory adds a second, unrated convocation so
 * that the states can be told apart.
 */
using Mopups.Services;
using PhoneHost;
using TordeVo.Models;
using TordeVo.Views.Convocation;
using TordeVo.Views.Home;
using TordeVo.ViewModels.Convocation;

namespace TordeVo.Tests;

[Collection("app")]
public class HistoryTests(AppFixture app)
{
    /// <summary>The contractor rates the goalkeeper of the match through the backend, after it.</summary>
    private static async Task RateAsync(Match match, int personality)
    {
        // The handle is disposed when RateAsync returns, so whatever AfterTheMatchAsync sets up
        // lasts only for the rating post.
        await using var _ = await match.AfterTheMatchAsync();
        (await match.Send(HttpMethod.Post, "/api/convocation/rate", match.Contractor, new
        {
            match.ConvocationId, match.GoalkeeperId, HasAttended = true, OnTime = true, UsingShirt = true, PersonalityTotal = personality, TechniqueTotal = 8,
            Comments = "Pegou tudo"
        })).EnsureSuccessStatusCode();
    }

    /// <summary>The history as the menu's "Minhas avaliações" opens it over the home.</summary>
    private static async Task<(ConvocationsHistoryPage Page, ConvocationsHistoryPageViewModel ViewModel)> OpenAsync(string email)
    {
        await Match.LogInAsync(email);
        Assert.True(Screen.Tap(AppFixture.CurrentPage!, Match.Text("MenuTitle")));
        var menu = await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.OfType<MainMenuPopup>().LastOrDefault());
        Assert.True(Screen.Tap(menu, Match.Text("MenuMyEvaluations")));
        var page = await AppFixture.WaitFor(() => AppFixture.CurrentPage as ConvocationsHistoryPage);
        var viewModel = (ConvocationsHistoryPageViewModel)page.BindingContext;
        // Returns only once loading has finished and at least one card exists, so a user with an
        // empty history would leave this wait unsatisfied.
        await AppFixture.WaitFor(() => viewModel.IsEnabled && viewModel.Items.Count > 0 ? viewModel : null);
        return (page, viewModel);
    }

    [Fact]
    public async Task Each_side_finds_the_rated_convocation_with_its_rating_in_the_history_from_the_menu()
    {
        await UiThread.Enter();
        var match = await Match.AcceptedAsync(app);
        await RateAsync(match, 5);

        var (page, history) = await OpenAsync(match.Goalkeeper);
        var card = Assert.IsType<GoalkeeperConvocationCard>(Assert.Single(history.Items));
        Assert.Equal(match.ConvocationId, card.Id);
        // Personality 5 with technique 8 and all three yes answers is expected to total 28, and
        // the contractor side below checks the same figure.
        Assert.Equal(28, card.Rate.TotalPoints);
        var screen = Screen.Describe(page, []);
        Assert.Contains("28", screen);
        Assert.Contains("Pegou tudo", screen);

        (page, history) = await OpenAsync(match.Contractor);
        // On the contractor side the single item is the goalkeeper card that carries the rating,
        // not a convocation card.
        var goalkeeper = Assert.IsType<ContratanteConvocationCardGoalkeeper>(Assert.Single(history.Items));
        Assert.Equal(28, goalkeeper.Rate.TotalPoints);
        screen = Screen.Describe(page, []);
        Assert.Contains("Gustavo Goleiro", screen);
        Assert.Contains("Pegou tudo", screen);
    }

    [Theory]
    [InlineData("Todas", 2)]
    [InlineData("Finalizado", 1)]
    [InlineData("Confirmado", 1)]
    [InlineData("Pendente", 0)]
    public async Task The_goalkeeper_history_filter_keeps_the_convocations_in_its_state(string filter, int count)
    {
        await UiThread.Enter();
        var match = await Match.AcceptedAsync(app);
        // Read before NewConvocationAsync, because afterwards match.ConvocationId names the new
        // convocation, which is what the Confirmado row expects.
        var rated = match.ConvocationId;
        await RateAsync(match, 4);
        await match.NewConvocationAsync();

        var (_, history) = await OpenAsync(match.Goalkeeper);
        // Before filtering both convocations show; "Todas" is expected to keep the same 2 and
        // "Pendente" none.
        Assert.Equal(2, history.Items.Count);
        history.SelectedFilter = filter;
        // Waiting on IsEnabled as well as on the count keeps a list still loading, or a stale list
        // of the right size, from passing early.
        await AppFixture.WaitFor(() => history.IsEnabled && history.Items.Count == count ? history : null);
        var cards = history.Items.Cast<GoalkeeperConvocationCard>().ToList();
        if (filter == "Finalizado") Assert.Equal(rated, cards.Single().Id);
        if (filter == "Confirmado") Assert.Equal(match.ConvocationId, cards.Single().Id);
    }
}
