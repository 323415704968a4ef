/*
 * Builds the cities page by loading its XAML markup in the constructor.
 */
using TordeVo.Controls;

namespace TordeVo.Views.Search;

public partial class CitiesPage : AppContentPage
{
	public CitiesPage()
	{
		InitializeComponent();
	}
}
