namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// A goalkeeper's matches in a period: those confirmed (played, as the contractor rated them) and
/// those accepted and not yet confirmed.
/// </summary>
public class GoalkeeperStatsMatches
{
    public int Confirmed { get; set; }
    public int Pending { get; set; }
}
