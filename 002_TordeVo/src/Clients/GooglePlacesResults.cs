using Newtonsoft.Json;

namespace TordeVo.Clients;

// Replies of Google's Places and Geocoding web API, with Google's JSON names.

public class NearbyPlacesResult
{
    public List<NearbyPlace> results { get; set; }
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
    public PlaceGeometry geometry { get; set; }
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
