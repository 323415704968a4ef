/*
 * A vertical stack layout whose children are declared in XAML markup.
 */
namespace TordeVo.CollectionsView;

public partial class MyWalletHistoryItens : Microsoft.Maui.Controls.VerticalStackLayout
{
	public MyWalletHistoryItens()
	{
		// Builds the XAML-declared children; they are absent without this call.
		InitializeComponent();
	}
}
