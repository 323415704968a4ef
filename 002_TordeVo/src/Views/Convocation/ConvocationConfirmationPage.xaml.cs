/*
 * Builds the confirmation page from its injected view model, running XAML setup and ApplyBindings
 * before assigning the binding context.
 */
using TordeVo.Controls;
using TordeVo.ViewModels.Convocation;

namespace TordeVo.Views.Convocation;

public partial class ConvocationConfirmationPage : AppContentPage
{
    public ConvocationConfirmationPage(ConvocationConfirmationPageViewModel viewModel)
    {
        InitializeComponent();
        ApplyBindings();
        BindingContext = viewModel;
    }
}
