/*
 * Shows a static road map of a bound address by turning the address and the control's size into a
 * Static Maps request URL and assigning it as the image source. Changes to Address and new layout
 * sizes both go through SearchAddress. The map is requested only once the control has a positive
 * width and height, so an address set before layout is picked up by OnSizeAllocated.
 */
using FFImageLoading.Maui;
using TordeVo.AppConfig;

namespace TordeVo.Controls;

public class MapImage : CachedImage
{
    private const string StaticMapsApiKey = "YOUR_GOOGLE_STATIC_MAPS_API_KEY";

    public string Address
    {
        get => (string)GetValue(AddressProperty);
        set => SetValue(AddressProperty, value);
    }

    static void SearchAddress(BindableObject bindable, object oldvalue, object newvalue)
    {
        if (newvalue == null || string.IsNullOrWhiteSpace((string)newvalue))
        {
            return;
        }

        var image = (CachedImage)bindable;
        var height = image.Height;
        var width = image.Width;
        // Width and Height are not positive before layout, so the request is skipped here and
        // retried from OnSizeAllocated.
        if (width <= 0 || height <= 0)
        {
            return;
        }

        var markerAddress = newvalue.ToString();
        // The size uses view units truncated to integers, so 320.7 by 180 gives 320x180, and
        // scale=2 in the URL asks for double-density pixels.
        var mapSize = $"{(int)width}x{(int)height}";

        var source = $"https://maps.googleapis.com/maps/api/staticmap?key={StaticMapsApiKey}&markers=icon:https://assets.example/public/app/images/pin-map-local-58x58.png|{markerAddress}&format=png&maptype=roadmap&style=saturation:-50%7Cinvert_lightness:true%7Clightness:35%7Cgamma:0.56&style=feature:road.arterial%7Celement:geometry.fill%7Ccolor:0x1f1f1e&style=feature:road.highway%7Celement:geometry.fill%7Ccolor:0x4b4b49&style=feature:road.highway%7Celement:geometry.stroke%7Ccolor:0x1f1f1e&style=feature:road.local%7Celement:geometry.fill%7Ccolor:0x3e3e3c&style=feature:water%7Celement:geometry%7Ccolor:0x2D333C&size={mapSize}&scale=2";

        image.Source = source;
    }

    public static readonly BindableProperty AddressProperty =
        BindableProperty.Create(
            nameof(Address),
            typeof(string),
            typeof(string),
            default(string),
            BindingMode.OneWay,
            propertyChanged: SearchAddress);

    public bool IsSearching { get; set; }

    public MapImage()
    {
        DownsampleToViewSize = PrisaviaSettings.Platform.IsAndroid;
        HorizontalOptions = LayoutOptions.FillAndExpand;
        VerticalOptions = LayoutOptions.FillAndExpand;
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        // Runs the request again with the newly allocated size, so the map follows resizes.
        SearchAddress(this, null, Address);
    }
}
