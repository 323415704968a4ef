namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// The tip shown in the current session.
/// </summary>
public class TipModel
{
}
