/*
 * Runs an onboarding carousel. AfterInitialized copies the loaded Data into Steps and selects the
 * first step. A change to SelectedStep updates CurrentStepIndex, and GoToNextCard moves the index
 * and selection forward and scrolls OnboardingStepsView, which must be set first. The login and
 * register commands clear the first-run flag and reset navigation to their routes.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Behaviors;
using TordeVo.AppConfig;
using TordeVo.DataSources;
using TordeVo.Extensions;
using Prism.Navigation;
using Microsoft.Maui.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Animations;

namespace TordeVo.ViewModels.Auth;

public partial class OnBoardingViewModel : ViewmodelBaseData<IEnumerable<Step>, OnBoardingDataSource>
{
    private readonly INavigationService          _navigationService;
    [ObservableProperty]
    private          List<Step>                  _steps;
    [ObservableProperty]
    private          Step                        _selectedStep;
    [ObservableProperty]
    private          Step                        _currentStep;
    [ObservableProperty]
    private          int                         _currentStepIndex;
    [ObservableProperty]
    private          CollectionView              _onboardingStepsView;
    public           IRelayCommand               GoToNextCardCommand { get; set; }
    public           IAsyncRelayCommand          GoToLoginCommand    { get; set; }
    public           IAsyncRelayCommand          GoToRegisterCommand { get; set; }
    [ObservableProperty]
    private          bool                        _canChange = true;

    public OnBoardingViewModel(INavigationService navigationService, OnBoardingDataSource onBoardingDataSource) : base(navigationService, onBoardingDataSource)
    {
        _navigationService  = navigationService;
        GoToNextCardCommand = new RelayCommand(GoToNextCard);
        // The login command's predicate reads CanExecute, which GoToLogin lowers while navigating.
        // The register command has no such guard.
        GoToLoginCommand = new AsyncRelayCommand(GoToLogin, () => CanExecute);
        GoToRegisterCommand = new AsyncRelayCommand(GoToRegister);

        ExecuteOnPropertyChanged(nameof(SelectedStep), () =>
                                                       {
                                                           // Keeps the index in step with a selection made from
                                                           // the view; IndexOf gives -1 if the step is not in
                                                           // Steps.
                                                           CurrentStepIndex = Steps.IndexOf(SelectedStep);
                                                           OnPropertyChanged(nameof(CurrentStepIndex));
                                                       });

        ListenToPropertyChanges = true;
    }

    private async Task GoToRegister()
    {
        PrisaviaSettings.IsFirstRun = false;

        await _navigationService.NavigateToRootAsync("/NavigationPage/LoginPage/RegisterBasicPage");
    }

    private async Task GoToLogin()
    {
        CanExecute             = false;
        PrisaviaSettings.IsFirstRun = false;

        await _navigationService.NavigateToRootAsync("/NavigationPage/LoginPage");

        CanExecute             = true;
    }

    private void GoToNextCard()
    {
        try
        {
            // CanChange drops calls that arrive while an advance is running.
            if (!CanChange)
                return;

            CanChange = false;

            // On the last step nothing moves; only the flag is toggled.
            if (CurrentStepIndex < Steps.Count - 1)
            {
                CurrentStepIndex += 1;
                SelectedStep     =  Steps[CurrentStepIndex];
                OnPropertyChanged(nameof(CurrentStepIndex));
                // A null OnboardingStepsView or a failed scroll throws here, after the index and
                // selection have already advanced.
                OnboardingStepsView.ScrollTo(CurrentStepIndex, -1, ScrollToPosition.Center, true);
            }

            CanChange = true;
        }
        catch (Exception e)
        {
            // The catch moves the index back by one, but SelectedStep keeps the new step.
            CurrentStepIndex -= 1;
            OnPropertyChanged(nameof(CurrentStepIndex));
            CanChange = true;
        }
    }

    public override void AfterInitialized()
    {
        // First() throws if Data is empty. Steps is a new list, so changing it leaves Data as it
        // was.
        Steps        = new List<Step>(Data);
        SelectedStep = Steps.First();
        OnPropertyChanged(nameof(Steps));
        PrisaviaSettings.IsFirstV2Run = false;
    }
}
