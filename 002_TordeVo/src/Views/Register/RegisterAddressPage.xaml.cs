/*
 * Builds the register address page by loading its XAML markup.
 */
using TordeVo.Controls;

namespace TordeVo.Views.Register;

public partial class RegisterAddressPage : AppContentPage
{
    public RegisterAddressPage()
    {
        InitializeComponent();
    }
}
