/*
 * Code-behind for a content view whose layout comes from the linked XAML file.
 */
using TordeVo.Controls;
using TordeVo.ViewModels.User;

namespace TordeVo.Views.User;

[XamlFilePath("Views/User/GoalkeeperStatsView.xaml")]
public partial class GoalkeeperStatsView : ContentView
{
	public GoalkeeperStatsView()
	{
		// Builds the elements declared in XAML; they exist only after this call.
		InitializeComponent();
	}
}
