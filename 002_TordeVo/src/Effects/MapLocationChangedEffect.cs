/*
 * Routing effect with no settings, found only by its id string.
 */
namespace TordeVo.Effects;

public class MapLocationChangedEffect : RoutingEffect
{
    public MapLocationChangedEffect(): base("TordeVo.MapLocationChangedEffect")
    {
    }
}
