/*
 * Code-behind for a page built on the shared header page base.
 */
using TordeVo.Controls;

namespace TordeVo.Views.Convocation;

public partial class ConvocationLevelPage : AppContentPage
{
	public ConvocationLevelPage()
	{
		InitializeComponent();
	}
}
