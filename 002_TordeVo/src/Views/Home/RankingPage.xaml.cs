/*
 * Builds the ranking page by loading its XAML markup in the constructor.
 */
using TordeVo.Controls;

namespace TordeVo.Views.Home;

public partial class RankingPage : AppContentPage
{
	public RankingPage()
	{
		InitializeComponent();
	}
}
