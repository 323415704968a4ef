namespace TordeVo.Models.GeneralApiModels;

public class GoalkeeperStatsMatches
{
}
