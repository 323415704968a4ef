/*
 * Page that only loads its XAML-defined layout and adds no behavior of its own.
 */
using TordeVo.Controls;

using Microsoft.Maui.Controls;

namespace TordeVo.Views.Convocation;

public partial class ConvocationPlaceAddressPage : AppContentPage
{
    public ConvocationPlaceAddressPage()
    {
        InitializeComponent();
    }
}
