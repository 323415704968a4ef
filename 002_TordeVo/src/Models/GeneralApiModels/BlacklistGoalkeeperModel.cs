/*
 * Data about a blocked goalkeeper, shown in lists.
 */
namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// A goalkeeper the contractor blocked.
/// </summary>
public class BlacklistGoalkeeperModel
{
    public string GoalkeeperId { get; set; }
    public string Name { get; set; }
    public string NickName { get; set; }
    public string ImageUrl { get; set; }
    /// <summary>
    /// Name "Silva" with NickName "Muralha" gives "Silva (Muralha)"; a blank or whitespace nickname
    /// gives just "Silva".
    /// </summary>
    public string NameAndNickName => $"{Name}{(string.IsNullOrWhiteSpace(NickName) ? "" : $" ({NickName})")}";
}
