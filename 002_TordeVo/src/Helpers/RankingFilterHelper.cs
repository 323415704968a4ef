using TordeVo.AppConfig;
using TordeVo.Models.GeneralApiModels;

namespace TordeVo.Helpers;

public static class RankingFilterHelper
{
    /// <summary>
    /// Input order is taken as the ranking order; the first four always stay.
    /// </summary>
    public static List<RankingModel> ApplyDynamicRankingRules(IEnumerable<RankingModel> ranking)
    {
        // Cópia mutável
        var full = ranking.ToList();

        // 1) Pega top 4
        var topFour = full.Take(4).ToList();

        // 2) Calcula threshold = 20% da maior pontuação
        var maxPoints = topFour.FirstOrDefault()?.TotalPoints ?? 0;
        // Example: a leader with 250 points gives a threshold of 50; an empty ranking gives 0, so
        // every later entry with points passes.
        var threshold = maxPoints * 0.20;

        // 3) Filtra candidatos a partir do 5º que atingem o threshold
        var optional = full
            .Skip(4)
            .Where(x => x.TotalPoints.HasValue && x.TotalPoints.Value >= threshold)
            .ToList();

        // 4) Constrói a lista final
        var result = topFour.Concat(optional).ToList();

        // 5) Inclui o próprio nick, se existir e ainda não está
        var currentNick = PrisaviaSettings.CurrentUser.Goalkeeper?.NickName;
        if (!string.IsNullOrWhiteSpace(currentNick))
        {
            // The current user is looked up in the full ranking, so they stay listed even when
            // below the threshold, appended after the filtered entries.
            var self = full.FirstOrDefault(x =>
                string.Equals(x.NickName, currentNick, StringComparison.OrdinalIgnoreCase));
            // Nick comparison ignores case, so differently cased duplicates are not added twice.
            if (self is not null &&
                !result.Any(x => string.Equals(x.NickName, currentNick, StringComparison.OrdinalIgnoreCase)))
            {
                result.Add(self);
            }
        }

        return result;
    }
}
