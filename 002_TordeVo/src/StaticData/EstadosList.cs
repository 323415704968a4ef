/*
 * Holds a list of states, each with its Sigla, Nome and a list of city names.
 */
using System.Collections.Generic;

namespace TordeVo.StaticData;

public class EstadosList
{
    public List<EstadoCidades> Estados { get; set; }
}

public class EstadoCidades
{
    public string       Sigla   { get; set; }
    public string       Nome    { get; set; }
    public List<string> Cidades { get; set; }
}
