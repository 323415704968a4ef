/*
 * Page that takes its view model through the constructor and turns its copy and apply button
 * clicks into calls to the view model's ExecuteCommand, passing "Copy" or "Store".
 */
using TordeVo.Controls;
using TordeVo.ViewModels.User;

namespace TordeVo.Views.User;

public partial class WalletVoucherRequestPage : AppContentPage
{
    public WalletVoucherRequestPage(WalletVoucherRequestPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }

    private void OnCopyClicked(object? sender, EventArgs e)
    {
        // Reads BindingContext at click time, so the handler does nothing if the context is no
        // longer this view model type.
        if(BindingContext is not WalletVoucherRequestPageViewModel viewModel)
            return;

        // Copying is skipped when there is no code yet.
        if(string.IsNullOrEmpty(viewModel.VoucherCode))
            return;

        viewModel.ExecuteCommand.Execute("Copy");
    }

    private void OnApplyClicked(object? sender, EventArgs e)
    {
        if(BindingContext is not WalletVoucherRequestPageViewModel viewModel)
            return;

        // The code shown is applied in the shop's checkout.
        viewModel.VoucherCode = EntryVoucherField.Text;
        // The entry text is written to VoucherCode first, so the "Store" command sees the code the
        // user typed.
        viewModel.ExecuteCommand?.Execute("Store");
    }
}
