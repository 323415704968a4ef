/*
 * Builds the account page and uses the view model it receives as its data source.
 */
using TordeVo.Controls;
using TordeVo.ViewModels.User;

namespace TordeVo.Views.User;

public partial class UserAccountPage : AppContentPage
{
    public UserAccountPage(UserAccountPageViewModel vm)
    {
        InitializeComponent();

        // Child elements inherit this context, so their bindings read from vm.
        BindingContext = vm;
    }
}
