using TordeVo.Controls;
using TordeVo.ViewModels.Auth;

namespace TordeVo.Views.Auth;

public partial class OnBoardingPage : AppContentPage
{
    public OnBoardingPage()
    {
        InitializeComponent();
    }

    protected override void OnBindingContextChanged()
    {
        // The view model scrolls the cards itself, so it gets the list control.
        if (BindingContext is OnBoardingViewModel viewModel)
            viewModel.OnboardingStepsView = StepsView;

        base.OnBindingContextChanged();
    }
}
