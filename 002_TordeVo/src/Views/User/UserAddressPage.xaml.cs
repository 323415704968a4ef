/*
 * Code-behind for a page whose constructor only loads its XAML layout.
 */
using TordeVo.Controls;

namespace TordeVo.Views.User;

public partial class UserAddressPage : AppContentPage
{
    public UserAddressPage()
    {
        InitializeComponent();
    }
}
