/*
 * One ranking row: a nickname and its nullable point total.
 */
namespace TordeVo.Models.GeneralApiModels;

public class RankingModel
{
    public string? NickName { get; set; }
    public int? TotalPoints { get; set; }
}
