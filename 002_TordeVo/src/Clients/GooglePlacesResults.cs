/*
 * Plain objects that Newtonsoft deserializes from the nearby search, place details, geocoding and
 * autocomplete replies. The lower-case properties bind to the JSON fields of the same name. The
 * autocomplete types bind through JsonProperty instead. A details or geocoding result turns into
 * the app's address model through ToAddressInboundModel. That method picks each address part by
 * its type tag.
 */
using Newtonsoft.Json;
using TordeVo.Models.GeneralApiModels;

namespace TordeVo.Clients;

// Replies of Google's Places and Geocoding web API, with Google's JSON names.

public class NearbyPlacesResult
{
    public List<NearbyPlace> results { get; set; }
    /// <summary>
    /// The token that the nearby search returns when it has a further page of results.
    /// </summary>
    public string next_page_token { get; set; }
}

public class NearbyPlace
{
    public string place_id { get; set; }
    public string name { get; set; }
    public string vicinity { get; set; }
    public PlaceGeometry geometry { get; set; }
}

public class PlaceDetailsResult
{
    public PlaceSearchItem result { get; set; }
}

public class GoogleGeocodingResults
{
    public List<PlaceSearchItem> results { get; set; }
}

public class PlaceSearchItem
{
    public string place_id { get; set; }
    public string name { get; set; }
    public string formatted_address { get; set; }
    public string formatted_phone_number { get; set; }
    public PlaceGeometry geometry { get; set; }
    public List<AddressComponent> address_components { get; set; }

    /// <summary>The place's address as the app sends it (the long name of each part, the state's short one).</summary>
    public AddressInboundModel ToAddressInboundModel()
    {
        // The first component whose types contain the tag wins. For example, a component with
        // types administrative_area_level_1 and political, long name São Paulo and short name SP
        // gives the StateCode SP. A missing tag, or no component list at all, gives an empty text.
        string Part(string type, bool shortName = false) =>
            address_components?.FirstOrDefault(c => c.types.Contains(type)) is { } c ? (shortName ? c.short_name : c.long_name) : "";
        // The neighbourhood comes from sublocality_level_1 and the city from
        // administrative_area_level_2. With no geometry, latitude and longitude stay 0.
        return new AddressInboundModel
        {
            StreetName = Part("route"), StreetNumber = Part("street_number"), District = Part("sublocality_level_1"),
            CityName = Part("administrative_area_level_2"), StateCode = Part("administrative_area_level_1", true),
            ZipCode = Part("postal_code"), Latitude = geometry?.location.lat ?? 0, Longitude = geometry?.location.lng ?? 0
        };
    }
}

public class AddressComponent
{
    public string long_name { get; set; }
    public string short_name { get; set; }
    public List<string> types { get; set; }
}

public class PlaceGeometry
{
    public PlaceLocation location { get; set; }
}

public class PlaceLocation
{
    public double lat { get; set; }
    public double lng { get; set; }
}

public class GooglePlacesAutocompleteResults
{
    /// <summary>
    /// Only the autocomplete types rename Google's fields through JsonProperty.
    /// </summary>
    [JsonProperty("predictions")]
    public List<Prediction> Predictions { get; set; }
}

public class Prediction
{
    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("place_id")]
    public string PlaceId { get; set; }

    [JsonProperty("reference")]
    public string Reference { get; set; }

    [JsonProperty("structured_formatting")]
    public StructuredFormatting StructuredFormatting { get; set; }
}

public class StructuredFormatting
{
    [JsonProperty("main_text")]
    public string MainText { get; set; }

    [JsonProperty("secondary_text")]
    public string SecondaryText { get; set; }
}
