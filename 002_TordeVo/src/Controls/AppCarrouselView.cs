/*
 * Subclasses CarouselView without adding any behaviour.
 */
namespace TordeVo.Controls;

public class AppCarrouselView : CarouselView
{
    public AppCarrouselView() : base()
    {
    }
}
