/*
 * Two tab values: the user's own places and nearby places.
 */
namespace TordeVo.ViewModels.Convocation;

public enum ConvocationPlaceTabs
{
    MyPlaces,
    NearbyPlaces
}
