// Stand-in backend (see Program.cs): the public JSON files and the configuration routes.
namespace TordeVoApi;

public static class PublicRoutes
{
    public static void Map(WebApplication app)
    {
        IResult File(string name) => Results.File(Db.DataPath(name), "application/json; charset=utf-8");

        app.MapGet("/public/app/json/features.json", () => File("features.json"));
        app.MapGet("/public/prisavia_goals.json", () => File("prisavia_goals.json"));
        app.MapGet("/public/app/json/banks.json", () => File("banks.json"));
        app.MapGet("/public/app/json/sponsors.json", () => File("sponsors.json"));
        app.MapGet("/public/app/json/quiz.json", () => File("quiz.json"));
        app.MapGet("/api/Faq", () => File("faq.json"));
        app.MapGet("/public/terms/{name}", (string name) =>
            System.IO.File.Exists(Db.DataPath("terms-" + name)) ? Results.File(Db.DataPath("terms-" + name), "text/html; charset=utf-8") : Results.NotFound());
        app.MapGet("/api/fieldtype/getall", () => File("fieldtypes.json"));
        app.MapGet("/api/configuration/banks", () => File("banks.json"));

        app.MapGet("/api/configuration/settings", (Db db) => Db.Typed(db.Settings.Where(s => s.Category == "Settings")));
        app.MapGet("/api/configuration/getkeys", (Db db) => Db.Typed(db.Settings.Where(s => s.Category == "Keys")));
        app.MapGet("/api/configuration/paymentmethods", (Db db) => Db.Typed(db.Settings.Where(s => s.Category == "PaymentMethods")));
        // A value that is a path on this server (the terms pages) is given as its full address.
        app.MapGet("/api/configuration/SettingsByKey", (HttpContext ctx, Db db, string key) =>
            db.Settings.FirstOrDefault(s => string.Equals(s.Key, key, StringComparison.OrdinalIgnoreCase)) is { } s
                ? Results.Json(s.Value.StartsWith('/') ? s with { Value = $"{ctx.Request.Scheme}://{ctx.Request.Host}{s.Value}" } : s)
                : Db.Error($"Configuração '{key}' não encontrada.", status: 404));
        app.MapGet("/api/configuration/AllSettings", (Db db, string category) =>
            db.Settings.Where(s => string.IsNullOrEmpty(category) || string.Equals(s.Category, category, StringComparison.OrdinalIgnoreCase)));

        // The e-mails the backend would have sent (forgot password), newest first: for tests.
        app.MapGet("/dev/outbox", (Db db, string to) =>
        {
            lock (db.Gate)
                return db.Mails.Where(m => to == null || string.Equals(m.To, to, StringComparison.OrdinalIgnoreCase)).Reverse().ToList();
        });
    }
}
