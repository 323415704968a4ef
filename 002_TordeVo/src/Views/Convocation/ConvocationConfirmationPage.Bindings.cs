/*
 * Binds the page's icon, name and observation elements by path, so level icon and name show only
 * while the convocation's level flag is on.
 */
using TordeVo.Controls;

namespace TordeVo.Views.Convocation;

public partial class ConvocationConfirmationPage : AppContentPage
{
    private void ApplyBindings()
    {
        // These string paths resolve against the current BindingContext, which must expose
        // Convocation and ShowObservation.
        Icon.SetBinding(IsVisibleProperty, "Convocation.ConvocationLevelOn");
        Icon.SetBinding(Label.TextProperty, "Convocation.Level.Icon");

        Name.SetBinding(IsVisibleProperty, "Convocation.ConvocationLevelOn");
        Name.SetBinding(Label.TextProperty, "Convocation.Level.Name");

        Observation.SetBinding(IsVisibleProperty, "ShowObservation");
    }
}
