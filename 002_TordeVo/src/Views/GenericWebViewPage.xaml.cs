/*
 * Builds the generic web view page by loading its XAML markup.
 */
using TordeVo.Controls;

namespace TordeVo.Views;

public partial class GenericWebViewPage : AppContentPage
{
	public GenericWebViewPage()
	{
		InitializeComponent();
	}
}
