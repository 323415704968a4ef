/*
 * Wallet history page that passes its view model to the AppContentPage base, then loads its XAML.
 */
using TordeVo.Controls;
using TordeVo.ViewModels.User;

namespace TordeVo.Views.User;

public partial class MyWalletHistoryPage : AppContentPage
{
    public MyWalletHistoryPage(MyWalletHistoryPageViewModel vm) : base(vm)
    {
        InitializeComponent();
    }
}
