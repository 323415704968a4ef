// Stand-in backend (see Program.cs): the in-memory store and the data files under Data/.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace TordeVoApi;

public class Db
{
    public readonly object Gate = new();
    public readonly List<Account> Users = new();
    readonly Dictionary<string, (string UserId, DateTime Until)> _tokens = new();
    public static readonly TimeSpan TokenLife = TimeSpan.FromHours(24);

    public readonly List<Setting> Settings = Load<List<Setting>>("settings.json");
    public readonly List<StateRow> States = Load<List<StateRow>>("states.json");
    public readonly List<CepRow> Ceps = Load<List<CepRow>>("addresses.json");
    public readonly List<PlaceRow> Places = Load<List<PlaceRow>>("places.json");
    public readonly List<BankRow> Banks = Load<List<BankRow>>("banks.json");
    public readonly List<Outbox> Mails = new();
    public readonly List<Local> Locals = new();
    public readonly List<FieldTypeRow> FieldTypes = Load<List<FieldTypeRow>>("fieldtypes.json");
    public readonly List<VoucherRow> Vouchers = Load<List<VoucherRow>>("vouchers.json");
    public readonly List<CartRow> Carts = Load<List<CartRow>>("carts.json");
    public readonly Dictionary<string, int> VoucherUses = new();
    public readonly List<Convocation> Convocations = new();
    public readonly List<Notification> Notifications = new();
    public readonly List<ChatMessageRow> Messages = new();

    /// <summary>The server's clock; POST /dev/clock moves it, so tests can reach a match's end.</summary>
    public TimeSpan ClockOffset { get; set; }
    public DateTime Now => DateTime.Now + ClockOffset;

    public void Notify(string userId, string title, string content, int? convocationId = null)
    {
        lock (Gate)
            Notifications.Add(new Notification
            {
                Id = Notifications.Count + 1, UserId = userId, Title = title, Content = content, UpdatedDateTime = Now,
                Link = convocationId == null ? null : $"app://ConvocationDetailsPage?id={convocationId}"
            });
    }

    public static string DataPath(string file) => Path.Combine(AppContext.BaseDirectory, "Data", file);
    public static T Load<T>(string file) =>
        JsonSerializer.Deserialize<T>(File.ReadAllText(DataPath(file)), new JsonSerializerOptions(JsonSerializerDefaults.Web));

    public string NewToken(Account a)
    {
        var token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        lock (Gate) _tokens[token] = (a.Id, DateTime.UtcNow + TokenLife);
        return token;
    }

    public Account UserOfToken(string token)
    {
        lock (Gate)
            return _tokens.TryGetValue(token, out var t) && t.Until > DateTime.UtcNow ? Users.FirstOrDefault(u => u.Id == t.UserId) : null;
    }

    public void Revoke(Account a)
    {
        lock (Gate)
            foreach (var k in _tokens.Where(t => t.Value.UserId == a.Id).Select(t => t.Key).ToList()) _tokens.Remove(k);
    }

    public StateRow State(string code) => States.FirstOrDefault(s => string.Equals(s.Code, code, StringComparison.OrdinalIgnoreCase));

    /// <summary>Cities of a state: those of states.json plus those of the CEP table, with ids stable per state.</summary>
    public List<(int Id, string Name)> Cities(StateRow s) =>
        s.Cities.Concat(Ceps.Where(c => c.StateCode == s.Code).Select(c => c.City)).Distinct()
            .Select((n, i) => (s.Id * 1000 + i + 1, n)).ToList();

    /// <summary>The AddressModel shape built from an AddressInboundModel (CityName, StateCode...).</summary>
    public AddressOut ToAddress(AddressIn a)
    {
        var s = State(a.StateCode);
        var city = s == null ? default : Cities(s).FirstOrDefault(c => Same(c.Name, a.CityName));
        return new AddressOut
        {
            StreetName = a.StreetName, StreetNumber = a.StreetNumber, Complement = a.Complement, District = a.District,
            ZipCode = a.ZipCode, City = a.CityName, CityId = city.Id == 0 ? null : city.Id, State = s?.Name ?? a.StateCode,
            StateId = s?.Id, StateCode = a.StateCode?.ToUpperInvariant(), Latitude = a.Latitude, Longitude = a.Longitude
        };
    }

    public static string Digits(string s) => new((s ?? "").Where(char.IsDigit).ToArray());

    /// <summary>Lower case without accents, for text search.</summary>
    public static string Fold(string s)
    {
        var d = (s ?? "").Normalize(NormalizationForm.FormD);
        return new string(d.Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray())
            .ToLowerInvariant();
    }

    public static bool Same(string a, string b) => Fold(a) == Fold(b);

    /// <summary>The error body the app's ApiHandler reads (ModelValidationResult).</summary>
    public static IResult Error(string message, string field = null, int status = 400) =>
        Results.Json(new
        {
            Message = field == null ? message : "The request is invalid.",
            ModelState = field == null ? null : new Dictionary<string, string[]> { ["model." + field] = new[] { message } }
        }, statusCode: status);

    public static Account Me(HttpContext ctx) => ctx.Items["me"] as Account;

    public static JsonObject Typed(IEnumerable<Setting> settings)
    {
        var o = new JsonObject();
        foreach (var s in settings)
            o[s.Key] = s.DataType switch
            {
                "bool" => JsonValue.Create(bool.Parse(s.Value)),
                "int" => JsonValue.Create(int.Parse(s.Value, CultureInfo.InvariantCulture)),
                "double" => JsonValue.Create(double.Parse(s.Value, CultureInfo.InvariantCulture)),
                _ => JsonValue.Create(s.Value)
            };
        return o;
    }

    public double SettingNumber(string key) =>
        double.Parse(Settings.First(s => s.Key == key).Value, CultureInfo.InvariantCulture);
}

public record Setting(string Key, string Category, string Value, string DataType);
public record StateRow(int Id, string Code, string Name, List<string> Cities);
public record CepRow(string ZipCode, string StreetName, string District, string City, string StateCode, double Latitude, double Longitude);
public record PlaceRow(string PlaceId, string Name, string ZipCode, string StreetNumber, string Phone, List<string> Types, List<string> Tags);
public record BankRow(string Code, string Name);
public record FieldTypeRow(int Id, string Name, double PricePerHour);
public record VoucherRow(string Code, double Value, DateTime ValidUntil, int MaxUses);

public class Notification
{
    public int Id { get; set; }
    [JsonIgnore] public string UserId { get; set; }
    public string Title { get; set; }
    public string Content { get; set; }
    public string Link { get; set; }
    public DateTime UpdatedDateTime { get; set; }
    public bool IsShareable { get; set; }
    [JsonIgnore] public bool Read { get; set; }
}
public record Outbox(string To, string Subject, string Body, DateTime SentAt);

public class Account
{
    public string Id { get; set; }
    public string FullName { get; set; }
    public string Email { get; set; }
    public string Cpf { get; set; }
    public string Phone { get; set; }
    public DateTime? DateOfBirth { get; set; }
    public DateTime Created { get; set; }
    public byte[] Salt { get; set; }
    public byte[] Hash { get; set; }
    public byte[] Image { get; set; }
    public string ImageUrl { get; set; }
    public AddressOut Address { get; set; }
    public Keeper Goalkeeper { get; set; }
    public List<DeviceTokenIn> Devices { get; } = new();
    public DateTime? TermsAccepted { get; set; }
    public string UtmSource { get; set; }
    public string UtmCampaign { get; set; }
    /// <summary>The points of the ratings the user received.</summary>
    public int Score { get; set; }
    public HashSet<string> Blocked { get; } = new();
    public List<WalletEntry> Wallet { get; } = new();
    public List<CreditCard> Cards { get; } = new();

    public void SetPassword(string password)
    {
        Salt = RandomNumberGenerator.GetBytes(16);
        Hash = Rfc2898DeriveBytes.Pbkdf2(password, Salt, 10_000, HashAlgorithmName.SHA256, 32);
    }

    public bool Verify(string password) =>
        password != null && CryptographicOperations.FixedTimeEquals(Hash, Rfc2898DeriveBytes.Pbkdf2(password, Salt, 10_000, HashAlgorithmName.SHA256, 32));
}

/// <summary>The goalkeeper side of an account (GoalkeeperModel's own fields).</summary>
public class Keeper
{
    public string Id { get; set; }
    public string NickName { get; set; }
    public string Genre { get; set; }
    public int DistanceService { get; set; }
    public BankAccountOut BankAccount { get; set; }
    public string Status { get; set; } = "NotVerified";
    /// <summary>"Available" once the goalkeeper takes calls; none before (the app's model knows only "Available").</summary>
    public string Availability { get; set; }
    public string Level { get; set; }
    public bool QuizzApproved { get; set; }
    public DateTime? QuizzLastTryDateTime { get; set; }
    public int QuizzCountTry { get; set; }
    public int? FirstConvocationId { get; set; }
    public bool IsLocked { get; set; }
}

/// <summary>Reads a JSON string, number or bool as text: enums come as names (StringEnumConverter) or numbers.</summary>
public class LooseString : JsonConverter<string>
{
    public override string Read(ref Utf8JsonReader r, Type t, JsonSerializerOptions o) => r.TokenType switch
    {
        JsonTokenType.String => r.GetString(),
        JsonTokenType.Number => Encoding.UTF8.GetString(r.ValueSpan),
        JsonTokenType.True => "true",
        JsonTokenType.False => "false",
        _ => null
    };

    public override void Write(Utf8JsonWriter w, string v, JsonSerializerOptions o) => w.WriteStringValue(v);
}

// Shapes of the app's models, by the JSON names its [JsonProperty] attributes and readers use.
public class AddressIn
{
    public string StreetName { get; set; }
    public string StreetNumber { get; set; }
    public string Complement { get; set; }
    public string District { get; set; }
    public string ZipCode { get; set; }
    public string CityName { get; set; }
    public string StateCode { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
}

public class AddressOut
{
    public string StreetName { get; set; }
    public string StreetNumber { get; set; }
    public string Complement { get; set; }
    public string District { get; set; }
    public string ZipCode { get; set; }
    public int? CityId { get; set; }
    public string City { get; set; }
    public int? StateId { get; set; }
    public string State { get; set; }
    public string StateCode { get; set; }
    public double? Latitude { get; set; }
    public double? Longitude { get; set; }
}

public class BankAccountIn
{
    public string BankName { get; set; }
    public string BankNumber { get; set; }
    public string BranchNumber { get; set; }
    public string BranchCheckNumber { get; set; }
    public string AccountNumber { get; set; }
    public string AccountCheckNumber { get; set; }
    public string AccountComplementNumber { get; set; }
    [JsonConverter(typeof(LooseString))] public string Type { get; set; }
    public string PixKey { get; set; }
    public string HolderDocument { get; set; }
    public string HolderName { get; set; }
}

public class BankAccountOut
{
    public string Type { get; set; }
    public string BankNumber { get; set; }
    public string BankName { get; set; }
    public string BranchNumber { get; set; }
    public string BranchCheckNumber { get; set; }
    public string AccountNumber { get; set; }
    public string AccountCheckNumber { get; set; }
    public string AccountComplementNumber { get; set; }
    public string HolderDocument { get; set; }
    public string HolderName { get; set; }
    public string PixKey { get; set; }
}

public class DeviceTokenIn
{
    [JsonConverter(typeof(LooseString))] public string Type { get; set; }
    public string Token { get; set; }
    public string DeviceVersion { get; set; }
    public string AppVersion { get; set; }
}
