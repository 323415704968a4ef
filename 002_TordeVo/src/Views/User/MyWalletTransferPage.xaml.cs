/*
 * Builds the wallet transfer page by loading its XAML markup.
 */
using TordeVo.Controls;

namespace TordeVo.Views.User;

public partial class MyWalletTransferPage : AppContentPage
{
    public MyWalletTransferPage()
    {
        InitializeComponent();
    }
}
