/*
 * Code-behind page whose constructor only builds its XAML-defined layout.
 */
using TordeVo.Controls;

namespace TordeVo.Views.Convocation;

public partial class ConvocationPlaceMapPage : AppContentPage
{
	public ConvocationPlaceMapPage()
	{
		InitializeComponent();
	}
}
