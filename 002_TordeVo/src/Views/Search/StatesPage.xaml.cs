/*
 * Builds the states page by loading its XAML markup in the constructor.
 */
using TordeVo.Controls;

namespace TordeVo.Views.Search;

public partial class StatesPage : AppContentPage
{
	public StatesPage()
	{
		InitializeComponent();
	}
}
