/*
 * View model behind the main menu popup: it shows the logged-in user and turns tapped menu options
 * into navigation. The constructor subscribes to the logged-in event, which copies the current
 * user from the app settings, and wires the show, hide and item-tap commands. A tap turns its
 * command parameter into a menu option and picks a route.
 */
using CommunityToolkit.Mvvm.Input;
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using TordeVo.Extensions;
using TordeVo.Helpers;
using TordeVo.Models;
using TordeVo.Models.GeneralApiModels;
using TordeVo.PrismUtils;
using TordeVo.PrismUtils.Constants;
using TordeVo.Services;
using Prism.Events;
using Prism.Navigation;
using System.Collections.ObjectModel;

namespace TordeVo.ViewModels.Home;
/// <summary>
/// View model for the menu popup; only the user profile and "Minhas avaliações" (the history)
/// options navigate, every other option is accepted and ignored.
/// </summary>
public class MainMenuPopupViewModel : ViewModelBase
{
    private bool isRefreshing;

    public List<Sponsor> Sponsors { get; set; }
    public ObservableCollection<string> Items { get; set; }
    public UserModel? CurrentUser { get; set; }

    public RelayCommand ShowMenuCommand { get; set; }
    public RelayCommand HideMenuCommand { get; set; }
    public RelayCommand<object> MenuItemTappedCommand { get; set; }
    public RelayCommand GoToConvocationCommand { get; set; }
    public RelayCommand RefreshCommand { get; set; }
    public int SelectedTabIndex { get; set; }

    public bool IsRefreshing
    {
        get => isRefreshing;
        set => SetProperty(ref isRefreshing, value);
    }

    public MainMenuPopupViewModel(INavigationService navigationService, IEventAggregator ea) : base(navigationService)
    {
        // A false payload returns early, so the previously shown user stays in place.
        this.ExecuteOnPubSubEvent<UserLoggedInEvent, bool>((loggedIn) =>
        {
            if (!loggedIn)
            {
                return;
            }
            CurrentUser = AppConfig.PrisaviaSettings.User.Current;
            // CurrentUser is a plain auto-property with no change notification, so this explicit
            // raise is what makes bindings show the new user.
            OnPropertyChanged(nameof(CurrentUser));
        });

        ShowMenuCommand = new(ShowMenu);
        HideMenuCommand = new(HideMenu);
        // The can-execute check ignores the parameter and only reads the shared CanExecute flag.
        MenuItemTappedCommand = new(MenuItemTapped, (_) => CanExecute);
    }

    public async override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
    }

    async void ShowMenu()
    {
    }

    async void HideMenu()
    {
        // Going back closes the popup.
        await NavigationService.GoBackAsync();
    }

    private async void MenuItemTapped(object optionp)
    {
        // Convert.ToInt32 accepts a boxed int or a numeric string such as "0". A non-numeric
        // string throws, and because the method is async void no caller receives that exception.
        // An integer with no matching case does nothing.
        MenuPopupOptions option = (MenuPopupOptions)Convert.ToInt32(optionp);
        switch (option)
        {
            case MenuPopupOptions.UserProfile:
                await NavigationService.NavigateExAsync("/NavigationPage/HomePage/UserAccountPage");
                break;
            case MenuPopupOptions.MyAccount:
                break;
            case MenuPopupOptions.MyEvaluations:
                await NavigationService.NavigateExAsync("/NavigationPage/HomePage/ConvocationsHistoryPage");
                break;
            case MenuPopupOptions.Support:
                break;
            case MenuPopupOptions.Notifications:
                break;
            case MenuPopupOptions.Settings:
                break;
            case MenuPopupOptions.ShareApp:
                break;
            case MenuPopupOptions.RateApp:
                break;
        }
    }
}
