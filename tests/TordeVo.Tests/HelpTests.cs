/*
 * Drives the app's help menu and FAQ pages. Each test navigates with the container's navigation
 * service to a fresh navigation root, waits for the page to become current, and checks its view
 * model and the text Screen describes. LoadedFaqAsync waits for the FAQ's loader to report success
 * before any question is looked at. The support and terms tests check where the app sends the
 * user, through the phone host's record of opened links and through the backend serving the terms
 * page.
 */
using DryIoc;
using PhoneHost;
using Prism.Navigation;
using TordeVo.ViewModels;
using TordeVo.ViewModels.Help;
using TordeVo.Views;
using TordeVo.Views.Help;

namespace TordeVo.Tests;

[Collection("app")]
public class HelpTests(AppFixture app)
{
    private static async Task<HelpMenuPage> OpenHelpMenuAsync()
    {
        await AppFixture.Container.Resolve<INavigationService>().NavigateAsync("/NavigationPage/HelpMenuPage");
        return await AppFixture.WaitFor(() => AppFixture.CurrentPage as HelpMenuPage);
    }

    private static async Task<FaqPageViewModel> LoadedFaqAsync()
    {
        var faq = await AppFixture.WaitFor(() => AppFixture.CurrentPage as FaqPage);
        var viewModel = Assert.IsType<FaqPageViewModel>(faq.BindingContext);
        // The questions are only on screen once the loader reports success.
        await AppFixture.WaitFor(() => viewModel.QuestionsDataLoader.State == CommunityToolkit.Maui.Converters.LayoutState.Success ? viewModel : null);
        return viewModel;
    }

    [Fact]
    public async Task Help_menu_opens_the_faq_whose_tabs_switch_and_whose_answers_expand()
    {
        await UiThread.Enter();
        Assert.True(Screen.Tap(await OpenHelpMenuAsync(), "Perguntas frequentes"));
        var viewModel = await LoadedFaqAsync();
        var faq = AppFixture.CurrentPage!;

        // The FAQ starts on tab 0, which holds the contractor questions and none of the goalkeeper
        // ones.
        Assert.Equal(0, viewModel.SelectedTabIndex);
        Assert.Contains("Como convoco um goleiro?", Screen.Describe(faq, []));
        Assert.DoesNotContain("Como recebo convocações?", Screen.Describe(faq, []));

        // Tapping a question expands its answer.
        Assert.True(Screen.Tap(faq, "Como convoco um goleiro?"));
        Assert.Contains("Escolha data, local e tipo de campo", Screen.Describe(faq, []));
        // A second question's answer opens and the first one's closes.
        Assert.True(Screen.Tap(faq, "Posso cancelar uma convocação?"));
        Assert.Contains("Perto do horário da partida", Screen.Describe(faq, []));
        Assert.DoesNotContain("Escolha data, local e tipo de campo", Screen.Describe(faq, []));

        // The "Goleiro" tab switches to index 1 and its questions.
        Assert.True(Screen.Tap(faq, "Goleiro"));
        Assert.Equal(1, viewModel.SelectedTabIndex);
        Assert.Contains("Como recebo convocações?", Screen.Describe(faq, []));
    }

    [Fact]
    public async Task Support_and_denouncement_open_the_support_link_of_the_settings()
    {
        await UiThread.Enter();
        var menu = await OpenHelpMenuAsync();
        var viewModel = Assert.IsType<HelpMenuPageViewModel>(menu.BindingContext);

        foreach (var item in new[] { "Suporte técnico", "Denúncia" })
        {
            // One tap at a time: the menu's command takes no second tap while it runs.
            await AppFixture.WaitFor(() => viewModel.MenuItemTappedCommand.IsRunning ? null : viewModel);
            // Clearing the record means each item is checked against its own opened link only.
            PhoneEssentials.Opened.Clear();
            Assert.True(Screen.Tap(menu, item));
            // Both items open the same support link.
            Assert.Equal("open: https://api.whatsapp.com/send?phone=5511999990000", await AppFixture.WaitFor(() => PhoneEssentials.Opened.FirstOrDefault()));
        }
    }

    [Fact]
    public async Task Terms_open_in_the_web_view_at_the_address_the_settings_give()
    {
        await UiThread.Enter();
        Assert.True(Screen.Tap(await OpenHelpMenuAsync(), "Termo de compromisso"));

        var page = await AppFixture.WaitFor(() => AppFixture.CurrentPage as GenericWebViewPage);
        var viewModel = Assert.IsType<GenericWebViewViewModel>(page.BindingContext);
        Assert.Equal("Termo de compromisso", page.Title);
        using var client = app.Backend.CreateClient();
        // The terms address is the backend's base address and terms path, followed by a query.
        Assert.StartsWith(client.BaseAddress + "public/terms/commitment.html?", viewModel.Url);
        Assert.Contains("Termo de compromisso", await client.GetStringAsync(viewModel.Url));
    }

    [Fact]
    public async Task Faq_opened_for_a_goalkeeper_starts_on_the_goalkeeper_tab()
    {
        await UiThread.Enter();
        // The navigation parameter FaqPage.Goalkeeper set to true makes the FAQ open on the
        // goalkeeper tab.
        await AppFixture.Container.Resolve<INavigationService>().NavigateAsync("/NavigationPage/FaqPage", (FaqPage.Goalkeeper, true));

        var viewModel = await LoadedFaqAsync();
        Assert.Equal(1, viewModel.SelectedTabIndex);
        Assert.Contains("Como recebo convocações?", Screen.Describe(AppFixture.CurrentPage, []));
    }
}
