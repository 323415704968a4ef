/*
 * Constructs an AppContentPage-derived page whose controls are built from its XAML markup.
 */
using TordeVo.Controls;

namespace TordeVo.Views.User;

public partial class GoalsPage : AppContentPage
{
    public GoalsPage()
    {
        InitializeComponent();
    }
}
