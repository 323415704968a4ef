// Stand-in for the Microsoft.Maui.Controls.Maps package, which this machine cannot get: only the members the app
// calls. The map keeps its region and elements; nothing is drawn.
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls.Maps;
using Microsoft.Maui.Maps;
using Microsoft.Maui.Maps.Handlers;
using Map = Microsoft.Maui.Controls.Maps.Map;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2021/maui/maps", "Microsoft.Maui.Controls.Maps")]

namespace Microsoft.Maui.Maps
{
    public readonly struct Distance
    {
        public Distance(double meters) => Meters = meters;

        public double Meters { get; }
        public double Kilometers => Meters / 1000;

        public static Distance FromKilometers(double kilometers) => new(kilometers * 1000);
    }

    public sealed class MapSpan
    {
        const double EarthRadiusKm = 6371;

        /// <summary>
        /// The spans are kept as given; MAUI's MapSpan clamps latitude to at most 90 degrees and
        /// longitude to at most 180.
        /// </summary>
        public MapSpan(Location center, double latitudeDegrees, double longitudeDegrees)
            => (Center, LatitudeDegrees, LongitudeDegrees) = (center, latitudeDegrees, longitudeDegrees);

        public Location Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        public static MapSpan FromCenterAndRadius(Location center, Distance radius)
        {
            var latitude = radius.Kilometers / EarthRadiusKm * 180 / Math.PI;
            var longitude = latitude / Math.Cos(center.Latitude * Math.PI / 180);
            return new MapSpan(center, 2 * latitude, 2 * longitude);
        }
    }
}

namespace Microsoft.Maui.Maps.Handlers
{
    public class MapHandler : Microsoft.Maui.Handlers.ViewHandler<Map, Android.Gms.Maps.MapView>
    {
        public static IPropertyMapper<Map, MapHandler> Mapper = new PropertyMapper<Map, MapHandler>(ViewMapper);

        // The activity's saved state, which map views restore from.
        public static Android.OS.Bundle? Bundle { get; set; }

        public MapHandler() : base(Mapper) { }

        protected override Android.Gms.Maps.MapView CreatePlatformView() => new();
    }
}

namespace Microsoft.Maui.Controls.Maps
{
    public class Map : View
    {
        public static readonly BindableProperty IsShowingUserProperty = BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);
        public static readonly BindableProperty IsZoomEnabledProperty = BindableProperty.Create(nameof(IsZoomEnabled), typeof(bool), typeof(Map), true);

        public Map() { }

        public Map(MapSpan region) => MoveToRegion(region);

        public bool IsShowingUser { get => (bool)GetValue(IsShowingUserProperty); set => SetValue(IsShowingUserProperty, value); }
        public bool IsZoomEnabled { get => (bool)GetValue(IsZoomEnabledProperty); set => SetValue(IsZoomEnabledProperty, value); }
        public IList<MapElement> MapElements { get; } = new ObservableCollection<MapElement>();
        public MapSpan? VisibleRegion { get; private set; }

        public event EventHandler<MapClickedEventArgs>? MapClicked;

        /// <summary>
        /// Sets VisibleRegion and raises its change at once; in MAUI the move goes to the map's
        /// handler, and VisibleRegion follows only when the platform map reports its new region.
        /// </summary>
        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan;
            OnPropertyChanged(nameof(VisibleRegion));
        }

        /// <summary>A click on the map at a location (raised by whoever stands for the screen).</summary>
        public void SendMapClicked(Location location) => MapClicked?.Invoke(this, new MapClickedEventArgs(location));
    }

    public class MapClickedEventArgs : EventArgs
    {
        public MapClickedEventArgs(Location location) => Location = location;

        public Location Location { get; }
    }

    public class Pin : Element
    {
        public string? Label { get; set; }
        public Location? Location { get; set; }
    }

    public class MapElement : Element
    {
        public Color? StrokeColor { get; set; }
        public float StrokeWidth { get; set; }
    }

    public class Circle : MapElement
    {
        public Location? Center { get; set; }
        public Distance Radius { get; set; }
        public Color? FillColor { get; set; }
    }
}

namespace Microsoft.Maui.Controls.Hosting
{
    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder UseMauiMaps(this MauiAppBuilder builder)
            => builder.ConfigureMauiHandlers(handlers => handlers.AddHandler<Map, MapHandler>());
    }
}
