/*
 * Builds the goals page in code: the list shows the view model's Goals collection, and each row is
 * a pair of labels whose tap runs the edit command with that row's goal.
 */
using TordeVo.Controls;
using TordeVo.Models;
using TordeVo.ViewModels.User;

namespace TordeVo.Views.User;

public partial class GoalsPage : AppContentPage
{
    private GoalsPageViewModel _model;

    protected override void OnAppearing() {
        base.OnAppearing();
        // Onboarding shows on every appearance while the view model holds an OnboardingUrl, which
        // ValidatePhotoAccess sets only when there are no goals.
        if (_model.OnboardingUrl != null)
            SetOnboarding(_model.OnboardingUrl);
    }
    public GoalsPage(GoalsPageViewModel vm) : base("Goals")
    {
        _model = vm;
        // InitializeComponent creates the named GoalList control, so it must run before GoalList
        // is used.
        InitializeComponent();
        GoalList.ItemsSource = vm.ViewModelProfileData.Goals;
        GoalList.ItemTemplate = new DataTemplate(CreateGoalItem);
    }

    private View CreateGoalItem()
    {
        var title = new Label();
        title.SetBinding(Label.TextProperty, nameof(Goal.Title));

        var subTitle = new Label();
        subTitle.SetBinding(Label.TextProperty, nameof(Goal.SubTitle));

        var layout = new VerticalStackLayout
        {
            Children = { title, subTitle }
        };

        var tap = new TapGestureRecognizer { Command = _model.EditGoalCommand };
        // "." binds the parameter to the row's binding context, the Goal itself, which
        // EditGoalCommand casts back to Goal.
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
        layout.GestureRecognizers.Add(tap);

        return layout;
    }
}
