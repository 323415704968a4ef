/*
 * Holds the address fields as plain settable properties, with the coordinates as doubles, and
 * copies them field by field into the API's inbound address model.
 */
using TordeVo.Models.GeneralApiModels;

namespace TordeVo.Views.Common;

/// <summary>
/// The address that AddressFormView gives, as it is sent to the backend.
/// </summary>
public class RegisterAddress
{
    public string ZipCode { get; set; }
    public string Street { get; set; }
    public string Number { get; set; }
    public string Complement { get; set; }
    public string District { get; set; }
    public string City { get; set; }
    public string StateCode { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }

    /// <summary>
    /// Three fields change name on the way: Street becomes StreetName, Number StreetNumber and City
    /// CityName, while the rest keep theirs; no value is checked or trimmed here.
    /// </summary>
    public AddressInboundModel ToApiInboundModel() => new()
    {
        ZipCode = ZipCode,
        StreetName = Street,
        StreetNumber = Number,
        Complement = Complement,
        District = District,
        CityName = City,
        StateCode = StateCode,
        Latitude = Latitude,
        Longitude = Longitude
    };
}
