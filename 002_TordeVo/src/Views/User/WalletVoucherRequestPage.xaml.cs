using CommunityToolkit.Maui.Alerts;
using TordeVo.Controls;
using TordeVo.ViewModels.User;

namespace TordeVo.Views.User;

public partial class WalletVoucherRequestPage : AppContentPage
{
    public WalletVoucherRequestPage(WalletVoucherRequestPageViewModel viewModel)
    {
        InitializeComponent();
		
        // HandleTotalShow reads the view model from BindingContext, so it does nothing unless
        // BindingContext already holds one at this point.
        HandleTotalShow();
        
        if(viewModel is not null)
        {
            // A null Transaction or a zero discount both leave HaveDiscount false.
            viewModel.HaveDiscount = Transaction?.AmountDiscount is not null && Transaction.AmountDiscount > 0;
        }
        
        BindingContext = viewModel;
    }

    /// <summary>
    /// Null balances become zero. A zero wallet, or one at or above the total, is capped to the
    /// total and marked used. With total 50 and wallet 80, both values become 50 and it is used;
    /// with wallet 30, remaining is 30 and it is unused.
    /// </summary>
    private void HandleTotalShow()
    {
        if(BindingContext is not WalletVoucherRequestPageViewModel viewModel)
            return;

        viewModel.WalletAvailable ??= 0;

        if (viewModel.WalletAvailable == 0)
        {
            viewModel.HasUsedWallet = true;
                
            viewModel.WalletAvailable = viewModel.TotalAvailable;
            viewModel.WalletRemaining = viewModel.TotalAvailable;
        }
        else
        {
            if (viewModel.WalletAvailable >= viewModel.TotalAvailable)
            {
                viewModel.HasUsedWallet = true;
                    
                viewModel.WalletAvailable = viewModel.TotalAvailable;
                viewModel.WalletRemaining = viewModel.TotalAvailable;
            }
            else
            {
                viewModel.HasUsedWallet = false;
                    
                viewModel.WalletAvailable ??= 0;
                viewModel.WalletRemaining = viewModel.WalletAvailable;
            }
        }

        viewModel.CashbackAvailable ??= 0;
        if (viewModel.CashbackAvailable == 0)
        {
            viewModel.HasUsedCashback = false;
        }
        else
        {
            // This compares against the previous CashbackRemaining, so it must run before the next
            // line overwrites it.
            viewModel.HasUsedCashback = viewModel.CashbackAvailable >= viewModel.CashbackRemaining;
            viewModel.CashbackRemaining = viewModel.CashbackAvailable;
        }
    }

    private async void OnCopyClicked(object? sender, EventArgs e)
    {
        if(BindingContext is not WalletVoucherRequestPageViewModel viewModel)
            return;

        // An empty code returns early, leaving the clipboard unchanged and showing no toast.
        if(string.IsNullOrEmpty(viewModel.VoucherCode))
            return;
        
        await Clipboard.SetTextAsync(viewModel.VoucherCode);
        await Toast.Make("Código copiado").Show();
    }

    private void OnApplyClicked(object? sender, EventArgs e)
    {
        if(BindingContext is not WalletVoucherRequestPageViewModel viewModel)
            return;

        // The typed code is stored first so that the command applies it.
        viewModel.VoucherCode = EntryVoucherField.Text;
        viewModel.ExecuteCommand?.Execute("applyVoucher");
    }
}
