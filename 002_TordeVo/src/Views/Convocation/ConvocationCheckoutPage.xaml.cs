using TordeVo.Controls;

namespace TordeVo.Views.Convocation;

// ReSharper disable once RedundantExtendsListEntry
public partial class ConvocationCheckoutPage : AppContentPage
{
	public ConvocationCheckoutPage()
	{
		InitializeComponent();
	}
}
