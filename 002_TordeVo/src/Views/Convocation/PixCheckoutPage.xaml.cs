/*
 * Builds the Pix checkout page by loading its XAML markup.
 */
using TordeVo.Controls;

namespace TordeVo.Views.Convocation;

public partial class PixCheckoutPage : AppContentPage
{
	public PixCheckoutPage()
	{
		InitializeComponent();
	}
}
