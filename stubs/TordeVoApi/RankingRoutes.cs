// Stand-in backend (see Program.cs): the goalkeepers' ranking, computed from the ratings that the
// contractors gave them (each rating's TotalPoints).
namespace TordeVoApi;

public static class RankingRoutes
{
    public static void Map(WebApplication app)
    {
        // Points of the matches in the period (year, month) and place (uf, city) asked, for the
        // goalkeepers of the genre asked whose nickname holds name; most points first.
        app.MapGet("/api/ranking/getall", (Db db, int? index, int? count, int? year, int? month, string uf, string city, string name, string genre) =>
        {
            lock (db.Gate)
                return db.Convocations
                    .Where(c => (year == null || c.Start.Year == year) && (month == null || c.Start.Month == month)
                                && (string.IsNullOrEmpty(uf) || Db.Same(c.Local?.Address?.StateCode, uf))
                                && (string.IsNullOrEmpty(city) || Db.Same(c.Local?.Address?.City, city)))
                    .SelectMany(c => c.Invites.Where(i => i.Rate != null))
                    .Select(i => (Keeper: db.Users.FirstOrDefault(u => u.Id == i.GoalkeeperId)?.Goalkeeper, Points: (int?)((dynamic)i.Rate).TotalPoints ?? 0))
                    .Where(r => r.Keeper != null && string.Equals(r.Keeper.Genre ?? "Male", genre ?? "Male", StringComparison.OrdinalIgnoreCase)
                                && (string.IsNullOrEmpty(name) || Db.Fold(r.Keeper.NickName).Contains(Db.Fold(name))))
                    .GroupBy(r => r.Keeper)
                    .Select(g => new { g.Key.NickName, TotalPoints = g.Sum(r => r.Points) })
                    .OrderByDescending(r => r.TotalPoints).ThenBy(r => r.NickName)
                    .Skip(index ?? 0).Take(count ?? int.MaxValue)
                    .ToList();
        });
    }
}
