using TordeVo.Controls;

namespace TordeVo.Views.Convocation;

public partial class ConvocationDetailsPage : AppContentPage
{
	public ConvocationDetailsPage()
	{
		InitializeComponent();
	}

	// The observations frame shows its border while the editor has the focus.
	private void Observations_Focused(object sender, FocusEventArgs e) => ObservationFrameBorder.Thickness = 1;

	private void Observations_Unfocused(object sender, FocusEventArgs e) => ObservationFrameBorder.Thickness = 0;
}
