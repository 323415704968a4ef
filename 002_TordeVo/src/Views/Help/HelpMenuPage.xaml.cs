/*
 * Builds a page whose content comes entirely from its XAML markup, loaded by InitializeComponent.
 */
using TordeVo.Controls;
using TordeVo.ViewModels.Help;
using LocalizationResourceManager.Maui;

namespace TordeVo.Views.Help;

public partial class HelpMenuPage : AppContentPage
{
	public HelpMenuPage()
	{
		InitializeComponent();
	}
}
