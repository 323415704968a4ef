/*
 * Builds the goals screen: it sets the goal list's item template, sizes two progress views as
 * squares based on screen width, and on iOS keeps the bottom drawer transparent until the first
 * tab change. When the binding context becomes a GoalsPageViewModel, the page hands it the drawer.
 */
using TordeVo.AppConfig;
using TordeVo.Controls;
using TordeVo.Helpers;
using TordeVo.ViewModels.User;
using DevicePlatform = TordeVo.Helpers.DevicePlatform;

namespace TordeVo.Views.User;

public partial class GoalsPage : AppContentPage
{
    public Models.Goal SelectedGoal { get; set; }
    public GoalsPage()
    {
        InitializeComponent();
        GoalsList.ItemTemplate = new DataTemplate(CreateGoalItemView);
        
        // On iOS the drawer starts fully transparent, because otherwise it appears at the wrong
        // size when on the second tab.
        WorkaroundRunner.Execute(DevicePlatform.Ios, action: () => { BottomDrawer.Opacity = 0.0f; },
            reason: "BottomDrawer aparece com tamanho errado se está na segunda aba");

        WorkaroundRunner.Execute(DevicePlatform.Ios, action: () =>
        {
            // Any tab change restores full opacity, and the handler stays attached for the page's
            // lifetime.
            TabHost.SelectedTabIndexChanged += (_, _) => { BottomDrawer.Opacity = 1.0f; };
        }, reason: "BottomDrawer aparece com tamanho errado se está na segunda aba");

        ProgressView.WidthRequest = PrisaviaSettings.DeviceInfo.ScreenWidth - 30;
        // Height copies width so the view is square; a 390-wide screen gives 360 by 360.
        ProgressView.HeightRequest = ProgressView.WidthRequest;
        ProgressView.Config = new GoalsProgressConfig();
        
        ProgressViewSingle.WidthRequest = PrisaviaSettings.DeviceInfo.ScreenWidth - 30;
        ProgressViewSingle.HeightRequest = ProgressViewSingle.WidthRequest;
        ProgressViewSingle.Config = new GoalsProgressConfig();
    }

    protected override void OnBindingContextChanged()
    {
        if (BindingContext is GoalsPageViewModel vm)
        {
            // Only a GoalsPageViewModel receives the drawer; other binding contexts are ignored.
            vm.SetBottomDrawer(BottomDrawer);
        }
        base.OnBindingContextChanged();
    }
}
