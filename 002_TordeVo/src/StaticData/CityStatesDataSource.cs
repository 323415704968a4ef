/*
 * The fixed table of the 27 two-letter codes, the 26 states plus the Distrito Federal, with their
 * names.
 */
using System.Collections.Generic;

namespace TordeVo.StaticData;

/// <summary>
/// Brazil's states: code (Key) and name (Value).
/// </summary>
public class CityStatesDataSource
{
    /// <summary>
    /// Keys use the default case-sensitive comparer, so lookups need upper-case codes such as "SP";
    /// reading a missing code through the indexer throws.
    /// </summary>
    public static readonly Dictionary<string, string> SiglaEstado = new()
    {
        ["AC"] = "Acre", ["AL"] = "Alagoas", ["AP"] = "Amapá", ["AM"] = "Amazonas", ["BA"] = "Bahia",
        ["CE"] = "Ceará", ["DF"] = "Distrito Federal", ["ES"] = "Espírito Santo", ["GO"] = "Goiás",
        ["MA"] = "Maranhão", ["MT"] = "Mato Grosso", ["MS"] = "Mato Grosso do Sul", ["MG"] = "Minas Gerais",
        ["PA"] = "Pará", ["PB"] = "Paraíba", ["PR"] = "Paraná", ["PE"] = "Pernambuco", ["PI"] = "Piauí",
        ["RJ"] = "Rio de Janeiro", ["RN"] = "Rio Grande do Norte", ["RS"] = "Rio Grande do Sul",
        ["RO"] = "Rondônia", ["RR"] = "Roraima", ["SC"] = "Santa Catarina", ["SP"] = "São Paulo",
        ["SE"] = "Sergipe", ["TO"] = "Tocantins",
    };
}
