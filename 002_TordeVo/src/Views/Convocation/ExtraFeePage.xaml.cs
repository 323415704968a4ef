/*
 * A popup page whose constructor only builds its XAML-defined layout.
 */
using Mopups.Animations;
using Mopups.Pages;
using Mopups.Services;

namespace TordeVo.Views.Convocation;

public partial class ExtraFeePage : PopupPage
{
    public ExtraFeePage()
    {
        InitializeComponent();
    }
}
