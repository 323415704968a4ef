/*
 * Page deriving from AppContentPage whose constructor only builds its XAML-declared layout.
 */
using TordeVo.Controls;

namespace TordeVo.Views.Convocation;

public partial class ConvocationFieldTypePage : AppContentPage
{
	public ConvocationFieldTypePage()
	{
		InitializeComponent();
	}
}
