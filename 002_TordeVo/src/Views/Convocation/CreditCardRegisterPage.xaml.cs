/*
 * Page deriving from AppContentPage whose constructor only loads its XAML-defined layout.
 */
using TordeVo.Controls;

namespace TordeVo.Views.Convocation;

public partial class CreditCardRegisterPage : AppContentPage
{
	public CreditCardRegisterPage()
	{
		InitializeComponent();
	}
}
