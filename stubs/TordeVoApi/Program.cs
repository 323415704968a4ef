// Stand-in for the app's REST backend, its public JSON files and Google's places/geocoding web API,
// which this machine cannot reach: an in-memory ASP.NET Core program with only the routes the app
// calls. Start: `dotnet run --project stubs/TordeVoApi -- 5080` (or `--urls http://127.0.0.1:5080`).
using System.Text.Json;
using System.Text.Json.Serialization;
using TordeVoApi;

var builder = WebApplication.CreateBuilder(args);
if (args.Length > 0 && int.TryParse(args[0], out var port))
    builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
else if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls("http://127.0.0.1:5080");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o =>
{
    // The app reads PascalCase names ([JsonProperty] on its models) and sends them the same way.
    o.SerializerOptions.PropertyNamingPolicy = null;
    o.SerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
});
builder.Services.AddSingleton<Db>();

var app = builder.Build();

// Bearer tokens from /api/token: every /api route outside this list answers 401 without one.
string[] open =
{
    "/api/token", "/api/register/", "/api/profile/forgotpassword", "/api/address/", "/api/configuration/",
    "/api/faq", "/api/fieldtype/"
};
app.Use(async (ctx, next) =>
{
    var path = ctx.Request.Path.Value ?? "";
    var db = ctx.RequestServices.GetRequiredService<Db>();
    var auth = ctx.Request.Headers.Authorization.ToString();
    var me = auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? db.UserOfToken(auth[7..].Trim()) : null;
    if (me != null) ctx.Items["me"] = me;
    else if (path.StartsWith("/api/", StringComparison.OrdinalIgnoreCase)
             && !open.Any(p => path.StartsWith(p, StringComparison.OrdinalIgnoreCase)))
    {
        await Results.Json(new { Message = "Authorization has been denied for this request." }, statusCode: 401).ExecuteAsync(ctx);
        return;
    }
    await next();
});

PublicRoutes.Map(app);
AccountRoutes.Map(app);
PlaceRoutes.Map(app);
ConvocationRoutes.Map(app);
WalletRoutes.Map(app);
RankingRoutes.Map(app);
ChatRoutes.Map(app);
GoalkeeperRoutes.Map(app);

app.Run();

public partial class Program { }
