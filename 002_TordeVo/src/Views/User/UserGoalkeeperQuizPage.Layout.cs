/*
 * Builds the quiz page in code: a title bar with bound back and FAQ commands, a state grid that
 * shows one view per loader state, a non-scrollable question carousel and a save-button footer.
 * ThemeSetter and ThemeBinding turn theme colors from application resources into light and dark
 * bindings.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Layouts;
using TordeVo.Controls;
using TordeVo.Resources.Fonts;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Prism.Mvvm;
using Sharpnado.CollectionView;
using CollectionView = Sharpnado.CollectionView.CollectionView;

namespace TordeVo.Views.User;

public partial class UserGoalkeeperQuizPage : AppContentPage
{
	/// <summary>
	/// Set once in InitializeComponent and null before it runs.
	/// </summary>
	private CollectionView QuestionCarrousel;

	public UserGoalkeeperQuizPage()
	{
		InitializeComponent();
	}

	private void InitializeComponent()
	{
		Title = "Questionário";
		SetValue(ViewModelLocator.AutowireViewModelProperty, ViewModelLocatorBehavior.Automatic);
		NavigationPage.SetHasNavigationBar(this, true);

		var selectedState = new VisualState { Name = "Selected" };
		selectedState.Setters.Add(ThemeSetter(null, "Color2Light", "Color2Dark"));
		selectedState.Setters.Add(new Setter
		{
			TargetName = "Answer",
			Property = VisualElement.BackgroundColorProperty,
			Value = GetResource("PrisaviaPurpleLight")
		});
		selectedState.Setters.Add(new Setter
		{
			TargetName = "AnswerText",
			Property = Label.TextColorProperty,
			Value = Colors.White
		});

		var unselectedState = new VisualState { Name = "UnSelected" };
		unselectedState.Setters.Add(ThemeSetter(null, "Color2Light", "Color2Dark"));
		unselectedState.Setters.Add(ThemeSetter("Answer", "Color1Light", "Color1Dark"));

		var normalState = new VisualState { Name = "Normal" };
		normalState.Setters.Add(ThemeSetter(null, "Color2Light", "Color2Dark"));
		normalState.Setters.Add(ThemeSetter("Answer", "Color1Light", "Color1Dark"));

		var stateGroup = new VisualStateGroup();
		stateGroup.States.Add(selectedState);
		stateGroup.States.Add(unselectedState);
		stateGroup.States.Add(normalState);

		var stateGroups = new VisualStateGroupList();
		stateGroups.Add(stateGroup);

		var questionContainerStyle = new Style(typeof(Grid));
		questionContainerStyle.Setters.Add(new Setter
		{
			Property = VisualStateManager.VisualStateGroupsProperty,
			Value = stateGroups
		});
		Resources.Add("QuestionContainer", questionContainerStyle);

		var titleLabel = new Label
		{
			Margin = new Thickness(5, 0, 0, 13),
			Padding = new Thickness(0, 5, 0, 0),
			HorizontalOptions = LayoutOptions.StartAndExpand,
			Style = (Style)GetResource("NavigationTitle"),
			Text = "Questionário",
			VerticalOptions = LayoutOptions.FillAndExpand
		};
		Grid.SetColumn(titleLabel, 1);
		var goBackTouch = new TouchBehavior();
		goBackTouch.SetBinding(TouchBehavior.CommandProperty, "PageGoBackCommand");
		titleLabel.Behaviors.Add(goBackTouch);

		var faqLabel = new Label
		{
			Margin = new Thickness(0, 0, 10, 0),
			HeightRequest = 30,
			HorizontalOptions = LayoutOptions.End,
			Style = (Style)GetResource("IconButtonFabric"),
			Text = "\uE9CE",
			VerticalTextAlignment = TextAlignment.Center
		};
		var faqTouch = new TouchBehavior();
		faqTouch.SetBinding(TouchBehavior.CommandProperty, "GoToFaqCommand");
		faqLabel.Behaviors.Add(faqTouch);

		var titleStack = new StackLayout { Orientation = StackOrientation.Horizontal };
		titleStack.Children.Add(titleLabel);
		titleStack.Children.Add(faqLabel);

		var titleGrid = new Grid();
		titleGrid.Children.Add(titleStack);
		SetValue(AppContentPage.TitleViewProperty, titleGrid);

		var contentGrid = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Auto)
			},
			RowSpacing = 0
		};

		var statesGrid = new Grid();
		statesGrid.SetBinding(StateContainer.CurrentStateProperty, "QuestionsDataLoader.State");
		statesGrid.SetBinding(VisualElement.BackgroundColorProperty,
			ThemeBinding(statesGrid, VisualElement.BackgroundColorProperty, "Color2Light", "Color2Dark"));
		var stateViews = StateContainer.GetStateViews(statesGrid);

		var noneView = new AppStateView
		{
			StateKey = "None",
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Center
		};
		stateViews.Add(noneView);

		var loadingView = new AppStateView
		{
			StateKey = "Loading",
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Center
		};
		var loadingStack = new StackLayout();
		loadingStack.Children.Add(new ActivityIndicator { IsRunning = true });
		loadingView.Children.Add(loadingStack);
		stateViews.Add(loadingView);

		var errorView = new AppStateView
		{
			StateKey = "Error",
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Center
		};
		var errorBorder = new Border
		{
			Padding = new Thickness(15, 10),
			BackgroundColor = (Color)GetResource("PrisaviaRed"),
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
		errorLabel.SetBinding(Label.TextProperty, "QuestionsDataLoader.Error");
		errorStack.Children.Add(errorLabel);
		var retryButton = new Button
		{
			HorizontalOptions = LayoutOptions.Center,
			Style = (Style)GetResource("ButtonDefault"),
			Text = "Tentar novamente"
		};
		retryButton.SetBinding(Button.CommandProperty, "QuestionsDataLoader.LoadCommand");
		errorStack.Children.Add(retryButton);
		errorBorder.Content = errorStack;
		errorView.Children.Add(errorBorder);
		stateViews.Add(errorView);

		var emptyView = new AppStateView { StateKey = "Empty" };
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
		var emptyGrid = new Grid();
		emptyGrid.Children.Add(emptyStack);
		emptyView.Children.Add(emptyGrid);
		stateViews.Add(emptyView);

		var successView = new AppStateView
		{
			StateKey = "Success",
			HorizontalOptions = LayoutOptions.FillAndExpand,
			VerticalOptions = LayoutOptions.FillAndExpand
		};
		var questionCarrousel = new CollectionView
		{
			StyleId = "QuestionCarrousel",
			AnimateScroll = false,
			CollectionLayout = CollectionViewLayout.Carousel,
			ColumnCount = 1,
			DisableScroll = true,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			ItemSpacing = 0,
			SnapStyle = SnapStyle.Center,
			VerticalOptions = LayoutOptions.FillAndExpand,
			ItemTemplate = CreateQuestionTemplate()
		};
		questionCarrousel.SetBinding(CollectionView.CurrentIndexProperty, "CurrentQuestionIndex");
		questionCarrousel.SetBinding(VisualElement.IsVisibleProperty, "CanExecute");
		questionCarrousel.SetBinding(CollectionView.ItemsSourceProperty, "Questions");
		QuestionCarrousel = questionCarrousel;
		successView.Children.Add(questionCarrousel);
		stateViews.Add(successView);

		contentGrid.Children.Add(statesGrid);

		var footerStack = new StackLayout
		{
			Padding = new Thickness(10, 20),
			VerticalOptions = LayoutOptions.End
		};
		Grid.SetRow(footerStack, 1);
		footerStack.SetBinding(VisualElement.BackgroundColorProperty,
			ThemeBinding(footerStack, VisualElement.BackgroundColorProperty, "WindowBackgroundColorLight", "WindowBackgroundColorDark"));

		var nextButton = new Button
		{
			AutomationId = "CONFIRM",
			Style = (Style)GetResource("ButtonGreen")
		};
		nextButton.SetBinding(Button.CommandProperty, "SaveCommand");
		nextButton.SetBinding(Button.TextProperty, "ButtonNextText");
		footerStack.Children.Add(nextButton);
		contentGrid.Children.Add(footerStack);

		Content = contentGrid;
	}

	private static object GetResource(string key) => Application.Current.Resources[key];

	private static Setter ThemeSetter(string targetName, string lightKey, string darkKey)
	{
		var setter = new Setter
		{
			TargetName = targetName,
			Property = VisualElement.BackgroundColorProperty
		};
		// The setter is passed as its own binding target, so the extension resolves against a
		// Setter.
		setter.Value = ThemeBinding(setter, VisualElement.BackgroundColorProperty, lightKey, darkKey);
		return setter;
	}

	private static BindingBase ThemeBinding(object target, BindableProperty property, string lightKey, string darkKey)
	{
		var themeBinding = new AppThemeBindingExtension
		{
			Light = GetResource(lightKey),
			Dark = GetResource(darkKey)
		};
		return ((IMarkupExtension<BindingBase>)themeBinding).ProvideValue(new ValueTargetProvider(target, property));
	}

	private sealed class ValueTargetProvider : IServiceProvider, IProvideValueTarget
	{
		public ValueTargetProvider(object targetObject, object targetProperty)
		{
			TargetObject = targetObject;
			TargetProperty = targetProperty;
		}

		public object TargetObject { get; }

		public object TargetProperty { get; }

		/// <summary>
		/// Only IProvideValueTarget is served, and any other request gets null.
		/// </summary>
		public object GetService(Type serviceType) => serviceType == typeof(IProvideValueTarget) ? this : null;
	}
}
