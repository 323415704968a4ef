/*
 * Code-behind for a resource dictionary whose XAML is compiled at build time.
 */
using CommunityToolkit.Maui.Extensions;
using TordeVo.Modelos;

namespace TordeVo.Resources.Styles;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DataTemplates : ResourceDictionary
{
    public DataTemplates()
    {
        // Loads the dictionary's entries from its XAML; without this call the dictionary stays
        // empty.
        InitializeComponent();
    }
}
