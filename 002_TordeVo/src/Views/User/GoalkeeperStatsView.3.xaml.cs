/*
 * Code-behind for a ContentView whose layout is defined in the linked XAML file.
 */
using TordeVo.Common;
using TordeVo.Common.Converters;
using TordeVo.Models.GeneralApiModels;
using TordeVo.ViewModels.User;

namespace TordeVo.Views.User;

[XamlFilePath("Views/User/GoalkeeperStatsView.xaml")]
public partial class GoalkeeperStatsView : ContentView
{
	public GoalkeeperStatsView()
	{
		// Builds the XAML-defined controls, which must exist before any named element is used.
		InitializeComponent();
	}
}
