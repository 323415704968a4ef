/*
 * Builds the FAQ page entirely in code, as a root grid whose visible state view follows the view
 * model's QuestionsDataLoader.State, with views keyed None, Loading, Error, Empty and Success. The
 * Success view stacks a tab strip over a view switcher holding two question lists. The two
 * selected indexes are bound two-way to each other, and the switcher's index is also bound to
 * SelectedTabIndex. Each tab sends its index as a string to SelectTabCommand.
 */
using CommunityToolkit.Maui.Layouts;
using TordeVo.Behaviors;
using TordeVo.Controls;
using TordeVo.ViewModels.Help;
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Prism.Ioc;
using Prism.Mvvm;
using Sharpnado.Tabs;

namespace TordeVo.Views.Help;

public partial class FaqPage : AppContentPage
{
    /// <summary>The navigation parameter that opens the page on the goalkeeper questions.</summary>
    public const string Goalkeeper = nameof(Goalkeeper);

    private TabHostView TabHost;
    private ViewSwitcher Switcher;
    private CollectionView ContratanteQuestions;
    private CollectionView GoalkeeperQuestions;

    public FaqPage()
    {
        InitializeComponent();
        // Every binding set during construction resolves against this resolved view model once it
        // is assigned here.
        BindingContext = ContainerLocator.Container.Resolve<FaqPageViewModel>();
    }

    /// <summary>
    /// FaqItemTemplate must be added to Resources before CreateQuestionsView runs, because that
    /// method fetches it through FindResource.
    /// </summary>
    private void InitializeComponent()
    {
        TabHost = new TabHostView();
        Switcher = new ViewSwitcher();
        ContratanteQuestions = new CollectionView();
        GoalkeeperQuestions = new CollectionView();

        SetBinding(TitleProperty, Translate("FAQTitle"));
        SetValue(ViewModelLocator.AutowireViewModelProperty, ViewModelLocatorBehavior.Automatic);

        Resources.Add("FaqItemTemplate", new DataTemplate(new nq().LoadDataTemplate));

        var root = new Grid();
        root.SetBinding(StateContainer.CurrentStateProperty, "QuestionsDataLoader.State");
        root.SetAppThemeColor(VisualElement.BackgroundColorProperty,
            (Color)FindResource("Color1Light"),
            (Color)FindResource("Color1Dark"));

        var stateViews = StateContainer.GetStateViews(root);

        var noneState = CreateStateView("None");
        noneState.HorizontalOptions = LayoutOptions.Center;
        noneState.VerticalOptions = LayoutOptions.Center;
        stateViews.Add(noneState);

        var loadingState = CreateStateView("Loading");
        loadingState.HorizontalOptions = LayoutOptions.Center;
        loadingState.VerticalOptions = LayoutOptions.Center;
        var loadingStack = new StackLayout();
        loadingStack.Children.Add(new ActivityIndicator { IsRunning = true });
        loadingState.Children.Add(loadingStack);
        stateViews.Add(loadingState);

        var errorState = CreateStateView("Error");
        errorState.HorizontalOptions = LayoutOptions.Center;
        errorState.VerticalOptions = LayoutOptions.Center;
        var errorBorder = new Border
        {
            Padding = new Thickness(15, 10),
            BackgroundColor = (Color)FindResource("PrisaviaRed"),
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) }
        };
        var errorStack = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        var errorLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            TextColor = Colors.White
        };
        errorLabel.SetBinding(Label.TextProperty, Translate("FaqLoadErrorMessage"));
        errorStack.Children.Add(errorLabel);
        var retryButton = new Button
        {
            HorizontalOptions = LayoutOptions.Center,
            Style = (Style)FindResource("ButtonDefault")
        };
        retryButton.SetBinding(Button.CommandProperty, "QuestionsDataLoader.LoadCommand");
        retryButton.SetBinding(Button.TextProperty, Translate("TryAgainButtonText"));
        errorStack.Children.Add(retryButton);
        errorBorder.Content = errorStack;
        errorState.Children.Add(errorBorder);
        stateViews.Add(errorState);

        var emptyState = CreateStateView("Empty");
        emptyState.VerticalOptions = LayoutOptions.Start;
        var emptyGrid = new Grid();
        var emptyStack = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        emptyStack.Children.Add(new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            Text = ""
        });
        emptyGrid.Children.Add(emptyStack);
        emptyState.Children.Add(emptyGrid);
        stateViews.Add(emptyState);

        var successState = CreateStateView("Success");
        successState.VerticalOptions = LayoutOptions.FillAndExpand;
        var successGrid = new Grid
        {
            BackgroundColor = Colors.Black,
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)),
            RowSpacing = 0
        };

        Grid.SetRow(TabHost, 0);
        TabHost.Margin = new Thickness(0);
        TabHost.HeightRequest = 40;
        TabHost.SetBinding(TabHostView.SelectedIndexProperty,
            new Binding("SelectedIndex", BindingMode.TwoWay, source: Switcher));
        TabHost.Tabs.Add(CreateTab("0", "ContractorRole"));
        TabHost.Tabs.Add(CreateTab("1", "GoalkeeperRole"));
        successGrid.Children.Add(TabHost);

        Grid.SetRow(Switcher, 1);
        Switcher.Animate = true;
        Switcher.SetBinding(ViewSwitcher.SelectedIndexProperty,
            new Binding("SelectedTabIndex", BindingMode.TwoWay));

        ContratanteQuestions.VerticalOptions = LayoutOptions.FillAndExpand;
        Switcher.Children.Add(CreateQuestionsView(ContratanteQuestions, "ContratanteQuestions"));
        Switcher.Children.Add(CreateQuestionsView(GoalkeeperQuestions, "GoalkeeperQuestions"));
        successGrid.Children.Add(Switcher);

        successState.Children.Add(successGrid);
        stateViews.Add(successState);

        Content = root;
    }

    private static AppStateView CreateStateView(string stateKey)
    {
        var stateView = new AppStateView();
        // StateContainer shows the view whose key equals the bound CurrentState value, so these
        // keys must match those state names exactly.
        StateView.SetStateKey(stateView, stateKey);
        return stateView;
    }

    private AppUnderlinedTabItem CreateTab(string commandParameter, string labelKey)
    {
        var tab = new AppUnderlinedTabItem();
        tab.SetBinding(TouchEffect.CommandProperty, "SelectTabCommand");
        // The parameter is the string "0" or "1", not an integer.
        tab.SetValue(TouchEffect.CommandParameterProperty, commandParameter);
        tab.ControlTemplate = (ControlTemplate)FindResource("TabTemplate");
        tab.SetValue(AppUnderlinedTabItem.HasIndicatorProperty, false);
        tab.SetBinding(TabTextItem.LabelProperty, Translate(labelKey));
        tab.Style = (Style)FindResource("TabStyle");
        return tab;
    }

    private ContentView CreateQuestionsView(CollectionView questions, string itemsSourcePath)
    {
        var container = new ContentView();
        container.SetAppThemeColor(VisualElement.BackgroundColorProperty,
            (Color)FindResource("BackgroundColorLight"),
            (Color)FindResource("BackgroundColorDark"));

        questions.SetAppThemeColor(VisualElement.BackgroundColorProperty,
            (Color)FindResource("Color2Light"),
            (Color)FindResource("Color2Dark"));
        questions.ItemTemplate = (DataTemplate)FindResource("FaqItemTemplate");
        // The path is relative to the page's BindingContext, for example "GoalkeeperQuestions".
        questions.SetBinding(ItemsView.ItemsSourceProperty, itemsSourcePath);
        questions.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 1 };

        container.Content = questions;
        return container;
    }

    /// <summary>
    /// Page resources win over application resources with the same key; when neither has the key,
    /// the result is null.
    /// </summary>
    private object FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;

        return Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)
            ? value
            : null;
    }

    /// <summary>
    /// Builds the localized binding outside XAML, so no service provider is passed.
    /// </summary>
    private static BindingBase Translate(string key) =>
        ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);
}
