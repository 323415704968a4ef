/*
 * Page that passes its Map control to the coordinates view model each time one becomes its binding
 * context.
 */
using TordeVo.Controls;
using TordeVo.ViewModels.Convocation;

namespace TordeVo.Views.Convocation;

public partial class ConvocationPlaceCoordinatesPage : AppContentPage
{
  public ConvocationPlaceCoordinatesPage()
  {
    InitializeComponent();
  }

  protected override void OnBindingContextChanged()
  {
    base.OnBindingContextChanged();
    // Any other binding context type leaves the map untouched.
    if (BindingContext is ConvocationPlaceCoordinatesPageViewModel viewModel)
    {
      viewModel.InitializeMap(Map);
    }
  }
}
