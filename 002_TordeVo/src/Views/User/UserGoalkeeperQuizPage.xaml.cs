/*
 * Page that only builds its XAML-declared interface when constructed, on top of the AppContentPage
 * base.
 */
using TordeVo.Common.Shared.Enums;
using TordeVo.Controls;
using TordeVo.ViewModels.Shared;
using TordeVo.ViewModels.User;
using Microsoft.Maui.Controls;

namespace TordeVo.Views.User;

public partial class UserGoalkeeperQuizPage : AppContentPage
{
    public UserGoalkeeperQuizPage()
    {
        // Loads the XAML markup; named elements stay null until this runs.
        InitializeComponent();
    }
}
