// Stand-in backend (see Program.cs): CEP look-up, states and cities, the user's own places, and
// Google's places/geocoding JSON API answered from Data/addresses.json and Data/places.json.
using System.Globalization;

namespace TordeVoApi;

public static class PlaceRoutes
{
    public static void Map(WebApplication app)
    {
        app.MapGet("/api/address/getaddress", (Db db, string cep) =>
        {
            var d = Db.Digits(cep);
            if (d.Length != 8) return Db.Error("CEP inválido.", "cep");
            var zip = d.Insert(5, "-");
            var row = db.Ceps.FirstOrDefault(c => c.ZipCode == zip);
            return Results.Json(row == null ? new AddressOut { ZipCode = zip } : Address(db, row, null));
        });

        app.MapGet("/api/address/getstates", (Db db) => db.States.Select(s => new { s.Id, s.Code, s.Name }));
        app.MapGet("/api/address/getcities", (Db db, string uf) =>
            db.State(uf) is { } s
                ? Results.Json(db.Cities(s).Select(c => new { c.Id, c.Name, StateCode = s.Code }))
                : Db.Error("Estado não encontrado.", "uf"));

        app.MapPost("/api/local/create", (HttpContext ctx, Db db, LocalIn m) =>
        {
            if (string.IsNullOrWhiteSpace(m.Name)) return Db.Error("Informe o nome do local.", "Name");
            if (m.Address == null || string.IsNullOrWhiteSpace(m.Address.CityName) || string.IsNullOrWhiteSpace(m.Address.StateCode))
                return Db.Error("Informe a cidade e o estado.", "Address");
            lock (db.Gate)
            {
                var local = new Local(db.Locals.Count + 1, Db.Me(ctx).Id, m.Name.Trim(), db.ToAddress(m.Address));
                db.Locals.Add(local);
                return Results.Json(local.Id);
            }
        });

        // index is the number of items to skip.
        app.MapGet("/api/local/getmine", (HttpContext ctx, Db db, int? index, int? count) =>
        {
            var me = Db.Me(ctx);
            lock (db.Gate)
                return db.Locals.Where(l => l.OwnerId == me.Id).OrderByDescending(l => l.Id).Skip(index ?? 0).Take(count ?? int.MaxValue)
                    .Select(l => new { l.Id, l.Name, l.Address }).ToList();
        });

        // --- Google's web API shapes (snake_case, "status") ---
        app.MapGet("/maps/api/place/autocomplete/json", (Db db, string key, string input, string types, string components, string location) =>
        {
            // Any non-empty key is accepted here, and the same check opens the other three Google
            // routes. Google instead answers REQUEST_DENIED for a key it does not recognise.
            if (string.IsNullOrEmpty(key)) return Denied("predictions");
            if (string.IsNullOrWhiteSpace(input)) return Status("INVALID_REQUEST", "predictions");
            var country = components?.Split('|').Select(c => c.Split(':')).FirstOrDefault(c => c[0] == "country")?[1];
            if (country != null && !country.Equals("br", StringComparison.OrdinalIgnoreCase)) return Status("ZERO_RESULTS", "predictions");
            var words = Db.Fold(input).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var near = LatLng(location);
            var places = types is "geocode" or "address" or "(regions)" ? [] : db.Places.Select(p => (Id: p.PlaceId, Main: p.Name,
                Second: Formatted(db, Cep(db, p.ZipCode), p.StreetNumber, false), Cep: Cep(db, p.ZipCode), p.Types));
            var streets = types == "establishment" ? [] : db.Ceps.Select(c => (Id: CepId(c), Main: c.StreetName,
                Second: $"{c.District}, {c.City} - {c.StateCode}, Brasil", Cep: c, Types: new List<string> { "route", "geocode" }));
            var found = places.Concat(streets)
                .Where(x => words.All(w => Db.Fold(x.Main + " " + x.Second).Contains(w)))
                .OrderBy(x => near == null ? 0 : Km(near.Value, x.Cep))
                .Take(5)
                .Select(x => new
                {
                    description = $"{x.Main}, {x.Second}", place_id = x.Id, reference = x.Id, types = x.Types,
                    structured_formatting = new { main_text = x.Main, secondary_text = x.Second }
                }).ToList();
            return Results.Json(new { predictions = found, status = found.Count > 0 ? "OK" : "ZERO_RESULTS" });
        });

        // rankby=distance: nearest first (within 50 km), 20 a page, next_page_token for the rest; the
        // keyword is looked for in the name, types, tags and address.
        app.MapGet("/maps/api/place/nearbysearch/json", (Db db, string key, string location, string type, string keyword, string pagetoken) =>
        {
            if (string.IsNullOrEmpty(key)) return Denied("results");
            if (LatLng(location) is not { } at) return Status("INVALID_REQUEST", "results");
            // The page token is the plain offset with a "p" in front, and it works at once. Pages
            // go on as long as places remain. Google's token is opaque, becomes valid only after a
            // short delay, and stops after 60 results.
            var skip = int.TryParse(pagetoken?.TrimStart('p'), out var s) ? s : 0;
            // The radius and rankby parameters are never read, so every search is cut at 50 km and
            // sorted nearest first. Google takes the radius from the request, and with
            // rankby=distance it requires a keyword, name or type.
            var all = db.Places
                .Where(p => string.IsNullOrEmpty(type) || p.Types.Contains(type))
                .Where(p => string.IsNullOrWhiteSpace(keyword) || Db.Fold(keyword).Split(' ', StringSplitOptions.RemoveEmptyEntries)
                    .Any(w => Db.Fold($"{p.Name} {string.Join(' ', p.Types.Concat(p.Tags))} {Formatted(db, Cep(db, p.ZipCode), p.StreetNumber, false)}").Contains(w)))
                .Where(p => Km(at, Cep(db, p.ZipCode)) <= 50)
                .OrderBy(p => Km(at, Cep(db, p.ZipCode))).ToList();
            var page = all.Skip(skip).Take(20).Select(p => new
            {
                place_id = p.PlaceId, name = p.Name, vicinity = Formatted(db, Cep(db, p.ZipCode), p.StreetNumber, true), geometry = Geometry(Cep(db, p.ZipCode)),
                types = p.Types
            }).ToList();
            return Results.Json(new
            {
                results = page, next_page_token = all.Count > skip + 20 ? $"p{skip + 20}" : null, status = page.Count > 0 ? "OK" : "ZERO_RESULTS"
            });
        });

        app.MapGet("/maps/api/place/details/json", (Db db, string key, string placeid) =>
        {
            if (string.IsNullOrEmpty(key)) return Denied(null);
            var place = db.Places.FirstOrDefault(p => p.PlaceId == placeid);
            var cep = place != null ? Cep(db, place.ZipCode) : db.Ceps.FirstOrDefault(c => CepId(c) == placeid);
            if (cep == null) return Results.Json(new { status = "NOT_FOUND" });
            return Results.Json(new
            {
                result = new
                {
                    place_id = placeid, name = place?.Name ?? cep.StreetName,
                    formatted_address = place == null ? $"{cep.StreetName} - {Formatted(db, cep, null, false)}" : Formatted(db, cep, place.StreetNumber, false),
                    formatted_phone_number = place?.Phone, vicinity = Formatted(db, cep, place?.StreetNumber, true),
                    geometry = Geometry(cep), address_components = Components(db, cep, place?.StreetNumber),
                    types = place?.Types ?? ["route"]
                },
                status = "OK"
            });
        });

        // Reverse geocoding: the known addresses within 30 km, nearest first; by address: the known
        // streets that the address names, in its city.
        app.MapGet("/maps/api/geocode/json", (Db db, string key, string latlng, string address) =>
        {
            if (string.IsNullOrEmpty(key)) return Denied("results");
            var at = LatLng(latlng);
            if (at == null && string.IsNullOrWhiteSpace(address)) return Status("INVALID_REQUEST", "results");
            var text = Db.Fold(address);
            // Search by address finds a street only when its folded street name and city both
            // appear in the text. Reverse geocoding returns only street results. Google parses
            // free text and also returns other kinds of results, such as localities.
            var near = at is { } p
                ? db.Ceps.Where(c => Km(p, c) <= 30).OrderBy(c => Km(p, c))
                : db.Ceps.Where(c => text.Contains(Db.Fold(c.StreetName)) && text.Contains(Db.Fold(c.City)));
            var found = near.Take(5).Select(c => new
            {
                place_id = CepId(c), formatted_address = $"{c.StreetName} - {Formatted(db, c, null, false)}",
                geometry = Geometry(c), address_components = Components(db, c, null), types = new[] { "route" }
            }).ToList();
            return Results.Json(new { results = found, status = found.Count > 0 ? "OK" : "ZERO_RESULTS" });
        });
    }

    static IResult Denied(string list) => Status("REQUEST_DENIED", list, "You must use an API key to authenticate each request.");

    static IResult Status(string status, string list, string message = null)
    {
        var body = new Dictionary<string, object> { ["status"] = status };
        if (list != null) body[list] = Array.Empty<object>();
        if (message != null) body["error_message"] = message;
        return Results.Json(body);
    }

    static CepRow Cep(Db db, string zip) => db.Ceps.First(c => c.ZipCode == zip);
    static string CepId(CepRow c) => "cep-" + Db.Digits(c.ZipCode);

    /// <summary>Google's Brazilian form: "Rua, 10 - Bairro, Cidade - UF, 00000-000, Brasil" (short: up to the city).</summary>
    static string Formatted(Db db, CepRow c, string number, bool shortForm)
    {
        var street = number == null ? "" : $"{c.StreetName}, {number} - ";
        return shortForm ? $"{street}{c.District}, {c.City}" : $"{street}{c.District}, {c.City} - {c.StateCode}, {c.ZipCode}, Brasil";
    }

    static object Geometry(CepRow c) => new { location = new { lat = c.Latitude, lng = c.Longitude } };

    static object Components(Db db, CepRow c, string number)
    {
        object Part(string longName, string shortName, params string[] types) => new { long_name = longName, short_name = shortName, types };
        var list = new List<object>();
        if (number != null) list.Add(Part(number, number, "street_number"));
        list.Add(Part(c.StreetName, c.StreetName, "route"));
        list.Add(Part(c.District, c.District, "sublocality_level_1", "sublocality", "political"));
        list.Add(Part(c.City, c.City, "administrative_area_level_2", "political"));
        list.Add(Part(db.State(c.StateCode)?.Name ?? c.StateCode, c.StateCode, "administrative_area_level_1", "political"));
        list.Add(Part("Brasil", "BR", "country", "political"));
        list.Add(Part(c.ZipCode, c.ZipCode, "postal_code"));
        return list;
    }

    public static AddressOut Address(Db db, CepRow c, string number)
    {
        var s = db.State(c.StateCode);
        return new AddressOut
        {
            StreetName = c.StreetName, StreetNumber = number, District = c.District, ZipCode = c.ZipCode, City = c.City,
            CityId = db.Cities(s).First(x => x.Name == c.City).Id, State = s.Name, StateId = s.Id, StateCode = s.Code,
            Latitude = c.Latitude, Longitude = c.Longitude
        };
    }

    static (double Lat, double Lng)? LatLng(string text)
    {
        var p = text?.Split(',');
        return p?.Length == 2 && double.TryParse(p[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
               && double.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lng) ? (lat, lng) : null;
    }

    /// <summary>Great-circle distance in km.</summary>
    public static double Km((double Lat, double Lng) a, CepRow b) => Km(a.Lat, a.Lng, b.Latitude, b.Longitude);

    public static double Km(double lat1, double lng1, double lat2, double lng2)
    {
        double R(double x) => x * Math.PI / 180;
        var h = Math.Pow(Math.Sin(R(lat2 - lat1) / 2), 2) + Math.Cos(R(lat1)) * Math.Cos(R(lat2)) * Math.Pow(Math.Sin(R(lng2 - lng1) / 2), 2);
        return 6371 * 2 * Math.Asin(Math.Sqrt(h));
    }
}

public record Local(int Id, string OwnerId, string Name, AddressOut Address);

public class LocalIn
{
    public string Name { get; set; }
    public AddressIn Address { get; set; }
}
