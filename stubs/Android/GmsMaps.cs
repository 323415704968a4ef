// Stand-in for the Google Play services Maps binding (Android.Gms.Maps), which this machine cannot have: only the
// members the app calls. No map is drawn; a map keeps the style and the UI settings set on it.
using Android.Content;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class MapView : Android.Views.View
    {
        GoogleMap? _map;

        // The map is ready at once: there are no tiles to load.
        public void GetMapAsync(IOnMapReadyCallback callback) => callback.OnMapReady(_map ??= new GoogleMap());
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        public MapStyleOptions? MapStyle { get; private set; }
        public UiSettings UiSettings { get; } = new();

        public bool SetMapStyle(MapStyleOptions? style)
        {
            MapStyle = style;
            return true;
        }
    }

    public sealed class UiSettings : Java.Lang.Object
    {
        public bool ZoomControlsEnabled { get; set; }
        public bool MyLocationButtonEnabled { get; set; }
    }
}

namespace Android.Gms.Maps.Model
{
    public sealed class MapStyleOptions : Java.Lang.Object
    {
        // The raw resource (a JSON style) that the style was read from.
        public int ResourceId { get; private init; }

        public static MapStyleOptions LoadRawResourceStyle(Context context, int resourceId) => new() { ResourceId = resourceId };
    }
}
