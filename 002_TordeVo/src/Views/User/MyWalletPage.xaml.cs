/*
 * Hides the wallet page's banner when a countdown control signals completion, by clearing a flag
 * on the page's view model.
 */
using TordeVo.Controls;
using TordeVo.ViewModels.User;

namespace TordeVo.Views.User;

public partial class MyWalletPage : AppContentPage
{
    public MyWalletPage()
    {
        InitializeComponent();
    }

    private void CountdownView_OnCompleted(object sender, EventArgs e)
    {
        // If the binding context is null or a different type, the event does nothing.
        if (BindingContext is MyWalletPageViewModel vm)
        {
            vm.IsBannerVisible = false;
        }
    }
}
