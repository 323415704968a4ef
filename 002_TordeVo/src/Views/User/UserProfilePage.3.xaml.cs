/*
 * Builds the user profile page from its markup and binds it to the supplied view model.
 */
using CommunityToolkit.Mvvm.Input;
using TordeVo.Controls;
using TordeVo.ViewModels.User;

namespace TordeVo.Views.User;

public partial class UserProfilePage : AppContentPage
{
    public UserProfilePage(UserProfilePageViewModel viewModel)
    {
        InitializeComponent();

        // XAML bindings resolve against this view model once it is set.
        BindingContext = viewModel;
    }
}
