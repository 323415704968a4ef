/*
 * Maps level names and ConvocationModelLevel values to one another through a static table, where
 * each item holds a level, two texts and an icon resource path. Both GetLevel overloads return the
 * first match, so the order of entries matters. The null-level entry and Nenhum share the name
 * "Não informado", so looking up that name returns the null entry's Level, which is null.
 */
using TordeVo.Models.Enums.ApiEnums;

namespace TordeVo.StaticData;

public static class ConvocationLevelList
{
    public static ConvocationModelLevel? GetLevel(string level)
    {
        var levelItem = Data.FirstOrDefault(x => x.Name == level);
        return levelItem?.Level ?? null;
    }

    /// <summary>
    /// A null level with getDefaultIfNull true matches the first entry, whose Level is null, so
    /// callers get the "Não informado" item as a default. A level missing from Data gives null.
    /// </summary>
    public static ConvocationLevelItem GetLevel(ConvocationModelLevel? level, bool getDefaultIfNull = true)
    {
        if (level is null && !getDefaultIfNull) return null;

        var levelItem = Data.FirstOrDefault(x => x.Level == level);
        return levelItem;
    }
    
    /// <summary>
    /// Each icon path is built from the enum's integer value, except the null entry's, which is
    /// fixed. Data is a public, writable field, so reassigning it changes both lookups.
    /// </summary>
    public static ConvocationLevelItem[] Data = new ConvocationLevelItem[]
                                                {
                                                    new(null, "Não informado", "Não informado",
                                                        $"resource://TordeVo.Resources.Icons.icon-thermometer-0.svg"),
                                                    new(ConvocationModelLevel.Nenhum, "Não informado",
                                                        "Não informado",
                                                        $"resource://TordeVo.Resources.Icons.icon-thermometer-{(int)ConvocationModelLevel.Nenhum}.svg"),
                                                    new(ConvocationModelLevel.Easy, "Fácil",
                                                        "Jogo de boa com os amigos",
                                                        $"resource://TordeVo.Resources.Icons.icon-thermometer-{(int)ConvocationModelLevel.Easy}.svg"),
                                                    new(ConvocationModelLevel.Medium, "Médio", "Jogo pegado",
                                                        $"resource://TordeVo.Resources.Icons.icon-thermometer-{(int)ConvocationModelLevel.Medium}.svg"),
                                                    new(ConvocationModelLevel.Hard, "Difícil",
                                                        "Aqui é nível de competição",
                                                        $"resource://TordeVo.Resources.Icons.icon-thermometer-{(int)ConvocationModelLevel.Hard}.svg")
                                                };
}
