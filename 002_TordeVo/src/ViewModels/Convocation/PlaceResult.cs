/*
 * Wraps one place for display in a convocation place list, built from one of four sources: a
 * nearby-search place, a locally saved model, a text-search item or an autocomplete prediction.
 * Each constructor copies the id, name, coordinates and an icon letter, and reshapes the address
 * text; the nearby and text-search paths use ParseAddress, while the prediction path splits on
 * commas itself. Distance, HasDistance and DistanceTextFormatted are worked out on every read from
 * the user's current location in settings, so NotifyHasDistance must be called after that location
 * changes for bindings to read them again.
 */
using TordeVo.AppConfig;
using System;
using Location = Microsoft.Maui.Devices.Sensors.Location;
using DistanceUnits = Microsoft.Maui.Devices.Sensors.DistanceUnits;
using BaseNotify = Prism.Mvvm.BindableBase;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;
using TordeVo.Clients;
using static TordeVo.Common.Extensions.StringExtensions;

namespace TordeVo.ViewModels.Convocation
{
    public class PlaceResult : BaseNotify
    {
        public PlaceResult(NearbyPlace nearbyPlace)
        {
            PlaceId = nearbyPlace.place_id;
            Name = nearbyPlace.name;
            // A blank vicinity leaves Address null rather than empty.
            if (!string.IsNullOrWhiteSpace(nearbyPlace.vicinity))
                Address = ParseAddress(nearbyPlace.vicinity);
            Longitude = nearbyPlace.geometry.location.lng;
            Latitude = nearbyPlace.geometry.location.lat;
            Icon = "A";
            DistanceVisible = true;
        }
        public PlaceResult(LocalModel localModel)
        {
            // A missing Id becomes 0, and a missing address puts both coordinates at 0, which
            // makes HasDistance false.
            Id = localModel.Id.GetValueOrDefault();
            PlaceId = "";
            Name = localModel.Name;
            Address = localModel.Address?.AddressWithoutStateText;
            Longitude = localModel.Address?.Longitude ?? 0;
            Latitude = localModel.Address?.Latitude ?? 0;
            Icon = "C";
            DistanceVisible = false;
        }

        public PlaceResult(PlaceSearchItem placeSearchItem)
        {
            PlaceId = placeSearchItem.place_id;
            Name = placeSearchItem.name;
            if (!string.IsNullOrWhiteSpace(placeSearchItem.formatted_address))
                Address = ParseAddress(placeSearchItem.formatted_address);
            Longitude = placeSearchItem.geometry.location.lng;
            Latitude = placeSearchItem.geometry.location.lat;
            Icon = "A";
            DistanceVisible = true;
        }

        /// <summary>
        /// A prediction carries no coordinates, so Latitude stays 0 and DistanceVisible is always
        /// false here.
        /// </summary>
        public PlaceResult(Prediction x)
        {
            Name = x.StructuredFormatting?.MainText ?? x.Description ?? "Sem nome";
            string address = x.StructuredFormatting?.SecondaryText ?? x.Description;
            if (address.HasValue())
            {
                string[] addressSections = address.Split(',');
                string rua = "";
                string br = "";
                // With fewer than two sections, both parts stay empty and the address becomes a
                // lone line break. For example, "Rua A - Centro, Cidade - SP, Brasil" becomes "Rua
                // A\nCentro\nCidade - SP".
                if (addressSections.Length >= 2)
                {
                    rua = addressSections[0].Replace(" - ", "\n").Trim();
                    br = addressSections[1].Trim();
                }
                address = rua + "\n" + br;
            }
            Address = address;
            // Reference is used when the prediction has no PlaceId.
            PlaceId = x.PlaceId == null ? x.Reference : x.PlaceId;
            Icon = "A";
            DistanceVisible = HasDistance;
        }

        /// <summary>
        /// Picks a layout by comparing the first " - " with the first comma. Any exception is
        /// reported, and the input comes back unchanged.
        /// </summary>
        private string ParseAddress(string address)
        {
            string parsedAddress = address;
            try
            {
                // IndexOf gives -1 when absent, so an address with no " - " always takes the else
                // branch.
                int colon = address?.IndexOf(",") ?? 0;
                int dash = address?.IndexOf(" - ") ?? 0;
                if (dash > colon) // example: Street - Neighborhood, City - ST, 00000-000, Country
                {
                    var streetAndNeighborhood = address.Substring(0, dash).Trim(); // Street - Neighborhood
                    // Takes the rest of the text after the dash. For example, "Rua B, 100 -
                    // Centro, Cidade - SP, 01000-000, Brasil" gives a prefix of "Rua B, 100" and a
                    // tail split into "Centro", "Cidade - SP" and so on. The result is "Rua B,
                    // 100, Centro, Cidade/SP".
                    var cityAndState = address.Substring(dash + 3, address.Length - streetAndNeighborhood.Length - 3)
                        .Split(','); // City, ST, 00000-000, Country

                    if (cityAndState.Length >= 2)
                    {
                        var city = cityAndState[0].Trim(); // City
                        var state = cityAndState[1].Replace(" - ", "/").Trim(); // ST
                        parsedAddress = $"{streetAndNeighborhood}, {city}, {state}"; // Street - Neighborhood, City, ST
                    }
                }
                else // example: Street, 000 - Neighborhood, City - ST, 00000-000, Country
                {
                    // With a single section, no case matches and the address is returned
                    // unchanged.
                    var commaSeparatedItems = address.Split(',');
                    var length = commaSeparatedItems.Length;
                    switch (length)
                    {
                        case >= 3:
                        {
                            // If this section has no " - ", the index is -1, Substring throws, and
                            // the catch returns the input as is.
                            dash = commaSeparatedItems[1]?.IndexOf(" - ") ?? 0;
                            var rua = commaSeparatedItems[1].Substring(0, dash);
                            var street = (commaSeparatedItems[0] + ", " + rua).Trim();
                            var neighborhood = commaSeparatedItems[1].Substring(dash + 3, commaSeparatedItems[1].Length - rua.Length - 3).Trim();
                            var state = commaSeparatedItems[2].Replace(" - ", "/").Trim();
                            parsedAddress = $"{street}, {neighborhood}, {state}";
                            break;
                        }
                        // Reached only with exactly two sections, since three or more match the
                        // case above. For example, "Rua C - Centro, Cidade - SP" becomes "Rua C,
                        // Centro, Cidade - SP".
                        case > 1:
                        {
                            dash = commaSeparatedItems[0]?.IndexOf(" - ") ?? 0;
                            // When the first section has no " - ", the address is left unchanged.
                            if (dash > 0)
                            {
                                var street = commaSeparatedItems[0].Substring(0, dash).Trim();
                                var neighborhood = commaSeparatedItems[0].Substring(dash + 3, commaSeparatedItems[0].Length - street.Length - 3).Trim();
                                var commaItemState = commaSeparatedItems[1].Trim();
                                parsedAddress = $"{street}, {neighborhood}, {commaItemState}";
                            }

                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AnalyticsService.Instance.TrackException(e, ("address", address));
            }

            return parsedAddress;
        }

        /// <summary>
        /// Raises change events for the values computed from the current location, which no setter
        /// here triggers.
        /// </summary>
        internal void NotifyHasDistance()
        {
            RaisePropertyChanged(nameof(Distance));
            RaisePropertyChanged(nameof(HasDistance));
            RaisePropertyChanged(nameof(DistanceTextFormatted));
        }

        public string PlaceId { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Icon { get; set; }
        public bool DistanceVisible { get; set; }

        /// <summary>
        /// Gives 0 when there is no current location or Latitude is exactly 0; otherwise it gives
        /// the distance in kilometres.
        /// </summary>
        public double Distance =>
            (PrisaviaSettings.User.CurrentLocation?.Latitude is null || Latitude.Equals(0))
                ? 0
                : Location.CalculateDistance(PrisaviaSettings.User.CurrentLocation.Latitude,
                    PrisaviaSettings.User.CurrentLocation.Longitude, Latitude, Longitude, DistanceUnits.Kilometers);

        public string DistanceTextFormatted
        {
            get
            {
                var distance = Distance; // Distance in kilometers
                // Below one kilometre the text is shown in rounded metres. For example, 0.4567 km
                // gives "457m" and 2.345 km gives "2.35km".
                if (distance < 1)
                {
                    var distanceInMeters = distance * 1000;
                    return $"{distanceInMeters:0}m";
                }

                return $"{distance:0.00}km";
            }
        }

        /// <summary>
        /// Matches the condition under which Distance computes a value instead of returning 0.
        /// </summary>
        public bool HasDistance => PrisaviaSettings.User.CurrentLocation?.Latitude is not null && !Latitude.Equals(0);
    }
}
