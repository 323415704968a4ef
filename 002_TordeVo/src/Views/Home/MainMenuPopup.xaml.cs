/*
 * Popup page built on Mopups, with its content defined entirely in XAML.
 */
using Mopups.Pages;

namespace TordeVo.Views.Home;

public partial class MainMenuPopup : PopupPage
{
    public MainMenuPopup()
    {
        InitializeComponent();
    }
}
