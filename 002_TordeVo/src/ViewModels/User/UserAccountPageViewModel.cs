using CommunityToolkit.Mvvm.ComponentModel;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.PrismUtils;

namespace TordeVo.ViewModels.User;

/// <summary>
/// The user's account menu: name, picture and the rows (NavigateToCommand with a page name) that open
/// the user's pages; the account-details row shows when a profile step is pending.
/// </summary>
public partial class UserAccountPageViewModel : ViewModelBase
{
    [ObservableProperty] private string _fullName;
    [ObservableProperty] private string _imageUrl;
    [ObservableProperty] private bool _isGoalkeeper;
    [ObservableProperty] private bool _hasPendingAccountDetails;

    public UserAccountPageViewModel(INavigationService navigationService) : base(navigationService)
    {
        ExecuteOnPubSubEvent<HasPendingAccountDetailsEvevnt, bool>(pending => HasPendingAccountDetails = pending);
    }

    public override void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);

        // Read again on each return, since the pages behind the rows change the user.
        FullName = PrisaviaSettings.User.Current?.FullName;
        ImageUrl = PrisaviaSettings.User.Current?.ImageUrl;
        IsGoalkeeper = PrisaviaSettings.IsGoalkeeper;
        AccountDetails.CheckPending();
    }
}
