// Stand-in backend (see Program.cs): a goalkeeper's share card, his figures over a period (scout) and
// the matches that count for his goals, computed from the convocations held.
using System.Globalization;
using System.Text.Json;
using SkiaSharp;

namespace TordeVoApi;

public static class GoalkeeperRoutes
{
    public static void Map(WebApplication app)
    {
        // The card image; the test environment's cards are under /hlog.
        foreach (var folder in new[] { "public", "hlog" })
            app.MapGet($"/{folder}/card/{{nickname}}.png", (Db db, string nickname) =>
            {
                Account a;
                lock (db.Gate) a = db.Users.FirstOrDefault(u => Db.Same(u.Goalkeeper?.NickName, nickname));
                return a == null ? Results.NotFound() : Results.File(Card(db, a), "image/png");
            });

        app.MapGet("/api/goalkeeper/scout", (HttpContext ctx, Db db, DateTime start, DateTime end, int? fieldTypeId) =>
        {
            var me = Db.Me(ctx);
            lock (db.Gate)
            {
                if (me.Goalkeeper == null) return Db.Error("Você ainda não é goleiro.");
                var invites = Invites(db, me.Id, start, end).Where(x => fieldTypeId == null || x.C.FieldType.Id == fieldTypeId).ToList();
                var played = invites.Where(x => Played(db, x.C, x.I)).ToList();
                var rates = invites.Where(x => x.I.Rate != null).Select(x => JsonSerializer.SerializeToElement(x.I.Rate)).ToList();
                return Results.Json(new
                {
                    Days = played.Select(x => x.C.Start.Date).Distinct().Count(),
                    DaysOfWeek = played.Select(x => x.C.Start.DayOfWeek).Distinct().Count(),
                    Invites = invites.Count,
                    Matches = played.Count,
                    Absences = rates.Count(r => !r.GetProperty("HasAttended").GetBoolean()),
                    Delays = rates.Count(r => r.GetProperty("HasAttended").GetBoolean() && r.GetProperty("OnTime").ValueKind == JsonValueKind.False),
                    Cancellations = invites.Count(x => x.I.Status == "Canceled"),
                    Commission = Math.Round(played.Sum(x => x.I.Comission), 2),
                    Cashback = Math.Round(played.Sum(x => x.I.Cashback), 2)
                });
            }
        });

        // Confirmed: played and rated as attended; pending: accepted and not yet confirmed.
        app.MapGet("/api/goalkeeper/stats/matches", (Db db, string userId, DateTime start, DateTime end) =>
        {
            lock (db.Gate)
            {
                var accepted = Invites(db, userId, start, end).Where(x => x.I.Status == "Accepted").ToList();
                var confirmed = accepted.Count(x => x.I.Rate != null && JsonSerializer.SerializeToElement(x.I.Rate).GetProperty("HasAttended").GetBoolean());
                return Results.Json(new { Confirmed = confirmed, Pending = accepted.Count(x => x.I.Rate == null) });
            }
        });
    }

    /// <summary>The paid convocations of the period that invited the goalkeeper.</summary>
    static IEnumerable<(Convocation C, Invite I)> Invites(Db db, string keeperId, DateTime start, DateTime end) =>
        db.Convocations.Where(c => c.Paid && c.Start >= start && c.Start <= end)
            .SelectMany(c => c.Invites.Where(i => i.GoalkeeperId == keeperId).Select(i => (c, i)));

    /// <summary>Accepted, over, and not rated as absent.</summary>
    static bool Played(Db db, Convocation c, Invite i) =>
        i.Status == "Accepted" && c.End <= db.Now && (i.Rate == null || JsonSerializer.SerializeToElement(i.Rate).GetProperty("HasAttended").GetBoolean());

    /// <summary>A square card with the goalkeeper's nickname, name and matches played.</summary>
    static byte[] Card(Db db, Account a)
    {
        int matches;
        lock (db.Gate) matches = db.Convocations.Sum(c => c.Invites.Count(i => i.GoalkeeperId == a.Id && Played(db, c, i)));
        using var surface = SKSurface.Create(new SKImageInfo(540, 540));
        var canvas = surface.Canvas;
        canvas.Clear(SKColor.Parse("#6113B1"));
        using var paint = new SKPaint { Color = SKColors.White, IsAntialias = true };
        using var big = new SKFont(SKTypeface.Default, 56);
        using var small = new SKFont(SKTypeface.Default, 32);
        canvas.DrawText(a.Goalkeeper.NickName, 270, 230, SKTextAlign.Center, big, paint);
        canvas.DrawText(a.FullName, 270, 300, SKTextAlign.Center, small, paint);
        canvas.DrawText(string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0} jogos", matches), 270, 380, SKTextAlign.Center, small, paint);
        using var image = surface.Snapshot();
        return image.Encode(SKEncodedImageFormat.Png, 100).ToArray();
    }
}
