/*
 * Builds the user profile page in code. A scrolling form binds its entries to view-model
 * properties by name, and a delete button sits in a second grid row. A gender bottom drawer is
 * layered over both in a root grid. Small helpers look up application resources, create translated
 * bindings and build data triggers, while ValueTargetProvider hands the delete button to the
 * navigation extension that produces its command.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using TordeVo.Behaviors;
using TordeVo.Controls;
using TordeVo.Validators;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Layouts;
using Prism.Mvvm;
using Prism.Navigation.Xaml;
using iOSSpecific = Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using ToolkitBehaviors = CommunityToolkit.Maui.Behaviors;

namespace TordeVo.Views.User;

public partial class UserProfilePage : AppContentPage
{
    private Entry FullNameEntry;
    private Entry CpfEntry;
    private Entry PhoneEntry;
    private Entry BirthDateEntry;
    private DateValidator AgeIsValid;
    private Entry GenderEntry;

    /// <summary>
    /// Declares that all six fields are assigned here, so they can stay non-nullable.
    /// </summary>
    [MemberNotNull(nameof(FullNameEntry), nameof(CpfEntry), nameof(PhoneEntry), nameof(BirthDateEntry), nameof(AgeIsValid), nameof(GenderEntry))]
    private void InitializeComponent()
    {
        SetBinding(TitleProperty, Translate("ProfileContactTitle"));
        SetValue(ViewModelLocator.AutowireViewModelProperty, ViewModelLocatorBehavior.Automatic);
        NavigationPage.SetHasNavigationBar(this, true);

        var formStack = new StackLayout();

        var fullNameLabel = new Label { Style = Resource<Style>("FormLabel") };
        fullNameLabel.SetBinding(Label.TextProperty, Translate("RegisterBasicPageText3"));
        formStack.Children.Add(fullNameLabel);

        FullNameEntry = new Entry
        {
            AutomationId = "FULLNAME",
            IsEnabled = false,
            IsReadOnly = true,
            IsSpellCheckEnabled = false,
            ReturnType = ReturnType.Next,
            TextColor = Color.FromArgb("#666666")
        };
        FullNameEntry.SetValue(iOSSpecific.VisualElement.IsLegacyColorModeEnabledProperty, false);
        FullNameEntry.SetBinding(Entry.TextProperty, new Binding("FullName", BindingMode.TwoWay));
        FullNameEntry.Behaviors.Add(new TitleCaseBehavior());
        FullNameEntry.Behaviors.Add(new ToolkitBehaviors.TextValidationBehavior
        {
            DecorationFlags = ToolkitBehaviors.TextDecorationFlags.Trim,
            InvalidStyle = Resource<Style>("InvalidStyle"),
            RegexPattern = "^[a-zA-ZÀ-ÿ]{2,40}(?: +[a-zA-ZÀ-ÿ]{2,40})+$"
        });
        formStack.Children.Add(FullNameEntry);

        var cpfLabel = new Label { Style = Resource<Style>("FormLabel") };
        cpfLabel.SetBinding(Label.TextProperty, Translate("RegisterBasicPageText4"));
        formStack.Children.Add(cpfLabel);

        CpfEntry = new Entry
        {
            AutomationId = "CPFID",
            IsEnabled = false,
            IsReadOnly = true,
            Keyboard = Keyboard.Numeric,
            ReturnType = ReturnType.Next,
            TextColor = Color.FromArgb("#666666")
        };
        CpfEntry.SetValue(iOSSpecific.VisualElement.IsLegacyColorModeEnabledProperty, false);
        CpfEntry.SetBinding(Entry.TextProperty, new Binding("Cpf", BindingMode.TwoWay));
        CpfEntry.Behaviors.Add(new DocumentMaskSelectorBehavior());
        CpfEntry.Behaviors.Add(new DocumentValidator
        {
            Flags = ToolkitBehaviors.ValidationFlags.ValidateOnValueChanged,
            InvalidStyle = Resource<Style>("InvalidStyle")
        });
        formStack.Children.Add(CpfEntry);

        var phoneLabel = new Label { Style = Resource<Style>("FormLabel") };
        phoneLabel.SetBinding(Label.TextProperty, Translate("RegisterCredentialsPageText2"));
        formStack.Children.Add(phoneLabel);

        PhoneEntry = new Entry
        {
            AutomationId = "PHONE",
            Keyboard = Keyboard.Numeric,
            ReturnType = ReturnType.Next
        };
        PhoneEntry.SetBinding(Entry.TextProperty, new Binding("Phone", BindingMode.TwoWay));
        PhoneEntry.Behaviors.Add(new PhoneMaskSelectorBehavior());
        formStack.Children.Add(PhoneEntry);

        var goalkeeperFlex = new FlexLayout
        {
            Direction = FlexDirection.Column,
            Wrap = FlexWrap.NoWrap
        };
        goalkeeperFlex.SetBinding(IsVisibleProperty, new Binding("IsGoalkeeper"));

        var birthDateStack = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
        FlexLayout.SetGrow(birthDateStack, 1f);

        var birthDateLabel = new Label { Style = Resource<Style>("FormLabel") };
        birthDateLabel.SetBinding(Label.TextProperty, Translate("DateOfBirthTitle"));
        birthDateLabel.Triggers.Add(Trigger(typeof(Label), "CanChangeBirthDate", "True",
            new Setter { Property = Label.TextColorProperty, Value = Resource<object>("PrisaviaRed") }));
        birthDateLabel.Triggers.Add(Trigger(typeof(Label), "CanChangeBirthDate", "False",
            new Setter { Property = Label.TextColorProperty, Value = Colors.White }));
        birthDateStack.Children.Add(birthDateLabel);

        BirthDateEntry = new Entry
        {
            AutomationId = "BIRTHDATE",
            Keyboard = Keyboard.Numeric,
            Placeholder = "DD/MM/AAAA",
            ReturnType = ReturnType.Next
        };
        BirthDateEntry.SetBinding(Entry.TextProperty, new Binding("BirthDate", BindingMode.TwoWay));
        BirthDateEntry.Behaviors.Add(new ToolkitBehaviors.MaskedBehavior { Mask = "XX/XX/XXXX" });
        AgeIsValid = new DateValidator
        {
            Flags = ToolkitBehaviors.ValidationFlags.ValidateOnValueChanged,
            InvalidStyle = Resource<Style>("InvalidStyle")
        };
        BirthDateEntry.Behaviors.Add(AgeIsValid);
        BirthDateEntry.Triggers.Add(Trigger(typeof(Entry), "CanChangeBirthDate", "True",
            new Setter { Property = Entry.TextColorProperty, Value = Colors.White },
            new Setter { Property = InputView.IsReadOnlyProperty, Value = false },
            new Setter { Property = IsEnabledProperty, Value = true }));
        BirthDateEntry.Triggers.Add(Trigger(typeof(Entry), "CanChangeBirthDate", "False",
            new Setter { Property = Entry.TextColorProperty, Value = Color.FromArgb("#666666") },
            new Setter { Property = InputView.IsReadOnlyProperty, Value = true },
            new Setter { Property = IsEnabledProperty, Value = false }));
        birthDateStack.Children.Add(BirthDateEntry);
        goalkeeperFlex.Children.Add(birthDateStack);

        var genderStack = new StackLayout
        {
            Margin = new Thickness(5, 0, 0, 0),
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        genderStack.SetBinding(TouchEffect.CommandProperty, new Binding("ShowGenderDrawerCommand"));
        FlexLayout.SetGrow(genderStack, 1f);

        var genderLabel = new Label { Style = Resource<Style>("FormLabel") };
        genderLabel.SetBinding(Label.TextProperty, Translate("RegisterBasicPageText5"));
        genderLabel.Triggers.Add(Trigger(typeof(Label), "IsPendingGender", "True",
            new Setter { Property = Label.TextColorProperty, Value = Resource<object>("PrisaviaRed") }));
        genderLabel.Triggers.Add(Trigger(typeof(Label), "IsPendingGender", "False",
            new Setter { Property = Label.TextColorProperty, Value = Colors.White }));
        genderStack.Children.Add(genderLabel);

        GenderEntry = new Entry
        {
            AutomationId = "GENDER",
            IsReadOnly = true,
            IsSpellCheckEnabled = false
        };
        GenderEntry.SetValue(iOSSpecific.VisualElement.IsLegacyColorModeEnabledProperty, false);
        GenderEntry.SetBinding(Entry.TextProperty, new Binding("Gender", BindingMode.TwoWay));
        GenderEntry.Triggers.Add(Trigger(typeof(Entry), "IsPendingGender", "True",
            new Setter { Property = Entry.TextColorProperty, Value = Colors.White }));
        GenderEntry.Triggers.Add(Trigger(typeof(Entry), "IsPendingGender", "False",
            new Setter { Property = Entry.TextColorProperty, Value = Color.FromArgb("#666666") }));
        genderStack.Children.Add(GenderEntry);
        goalkeeperFlex.Children.Add(genderStack);
        formStack.Children.Add(goalkeeperFlex);

        var saveButton = new Button
        {
            Margin = new Thickness(0, 20, 0, 0),
            AutomationId = "SAVE"
        };
        saveButton.Clicked += OnUpdateClicked;
        saveButton.SetBinding(Button.CommandProperty, new Binding("SaveCommand"));
        saveButton.Style = Resource<Style>("ButtonGreen");
        saveButton.SetBinding(Button.TextProperty, Translate("SaveButtonTitle"));
        formStack.Children.Add(saveButton);

        var changeButton = new Button
        {
            Margin = new Thickness(0, 20, 0, 0),
            AutomationId = "CHANGE"
        };
        changeButton.SetBinding(Button.CommandProperty, new Binding("ChangeUserToGoalkeeperCommand"));
        changeButton.SetBinding(IsVisibleProperty, new Binding("IsGoalkeeper", converter: Resource<IValueConverter>("InvertedBoolConverter")));
        changeButton.Style = Resource<Style>("ButtonDefault");
        changeButton.SetBinding(Button.TextProperty, Translate("WantToBeaGoalkeeperButton"));
        formStack.Children.Add(changeButton);

        var scrollView = new ScrollView
        {
            Padding = new Thickness(15, 10, 15, 0),
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        scrollView.SetAppThemeColor(BackgroundColorProperty, Resource<Color>("Color2Light"), Resource<Color>("Color2Dark"));
        scrollView.Content = formStack;

        var pageGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto)
            }
        };
        pageGrid.SetAppThemeColor(BackgroundColorProperty, Resource<Color>("Color2Light"), Resource<Color>("Color2Dark"));
        pageGrid.Children.Add(scrollView);

        var deleteButton = new Button
        {
            Margin = new Thickness(15, 20),
            AutomationId = "DELETE"
        };
        Grid.SetRow(deleteButton, 1);
        var navigateToDelete = new NavigateToExtension { Name = "UserAccountDeletePage" };
        deleteButton.Command = ((IMarkupExtension<ICommand>)navigateToDelete).ProvideValue(new ValueTargetProvider(deleteButton, Button.CommandProperty));
        deleteButton.Style = Resource<Style>("ButtonRed");
        deleteButton.SetBinding(Button.TextProperty, Translate("DeleteAccountButton"));
        deleteButton.TextColor = Resource<Color>("PrisaviaRed");
        pageGrid.Children.Add(deleteButton);

        var rootGrid = new Grid();
        rootGrid.Children.Add(pageGrid);

        var genderDrawer = new BottomDrawer();
        genderDrawer.SetBinding(BottomDrawer.IsShowingProperty, new Binding("IsShowingDrawer", BindingMode.TwoWay));

        var drawerBody = new StackLayout
        {
            Padding = new Thickness(0),
            Spacing = 1
        };

        var drawerTitle = new Label { Style = Resource<Style>("BottomDrawerTitle") };
        drawerTitle.SetBinding(Label.TextProperty, Translate("GenderDrawerTitle"));
        drawerBody.Children.Add(drawerTitle);

        var optionsStack = new StackLayout { Spacing = 1 };
        optionsStack.SetAppThemeColor(BackgroundColorProperty, Resource<Color>("Color4Light"), Resource<Color>("Color4Dark"));

        var femaleBorder = new Border
        {
            AutomationId = "FEMALE",
            Style = Resource<Style>("BorderTouchDrawer")
        };
        var femaleTouch = new ToolkitBehaviors.TouchBehavior { CommandParameter = "Feminino" };
        femaleTouch.SetBinding(ToolkitBehaviors.TouchBehavior.CommandProperty, new Binding("SelectGenderCommand"));
        femaleBorder.Behaviors.Add(femaleTouch);
        var femaleLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
        femaleLabel.SetBinding(Label.TextProperty, Translate("GenderDrawerFemaleText"));
        femaleBorder.Content = femaleLabel;
        optionsStack.Children.Add(femaleBorder);

        var maleBorder = new Border
        {
            AutomationId = "MALE",
            Style = Resource<Style>("BorderTouchDrawer")
        };
        var maleTouch = new ToolkitBehaviors.TouchBehavior { CommandParameter = "Masculino" };
        maleTouch.SetBinding(ToolkitBehaviors.TouchBehavior.CommandProperty, new Binding("SelectGenderCommand"));
        maleBorder.Behaviors.Add(maleTouch);
        maleBorder.Content = new Label
        {
            HorizontalTextAlignment = TextAlignment.Center,
            Text = "Masculino"
        };
        optionsStack.Children.Add(maleBorder);

        drawerBody.Children.Add(optionsStack);
        genderDrawer.SetValue(BottomDrawer.BodyProperty, drawerBody);
        rootGrid.Children.Add(genderDrawer);

        Content = rootGrid;
    }

    /// <summary>
    /// Unchecked cast: a missing key or mismatched type throws while the page is built.
    /// </summary>
    private static T Resource<T>(string key) => (T)Application.Current!.Resources[key];

    private static BindingBase Translate(string key) =>
        ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null!);

    /// <summary>
    /// Each setter applies while the bound property equals value and is undone when it stops
    /// matching.
    /// </summary>
    private static DataTrigger Trigger(Type targetType, string path, string value, params Setter[] setters)
    {
        var trigger = new DataTrigger(targetType)
        {
            Binding = new Binding(path),
            Value = value
        };
        foreach (var setter in setters)
            trigger.Setters.Add(setter);
        return trigger;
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
        /// Answers only IProvideValueTarget requests; any other service type gets null.
        /// </summary>
        public object? GetService(Type serviceType) =>
            serviceType == typeof(IProvideValueTarget) ? this : null;
    }
}
