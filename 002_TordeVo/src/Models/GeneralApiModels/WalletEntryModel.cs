using Newtonsoft.Json;
using TordeVo.AppConfig;
using TordeVo.Models.Enums;
using TordeVo.Services.ApiConnection;

namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// A line of the wallet statement (or of the cashback entries): money in is positive, money out negative.
/// </summary>
public class WalletEntryModel
{
    public DateTimeOffset EventDate { get; set; }
    public DateTimeOffset? ReleaseDateTime { get; set; }
    public decimal? Amount { get; set; }
    public string Description { get; set; }
    public string Status { get; set; }

    [JsonProperty("Type")]
    public WalletEntryModelTypeApp EntryType { get; set; }

    /// <summary>The kind's name, until the row names it in the user's language.</summary>
    [JsonIgnore] public string Type => EntryType.ToString();

    [JsonIgnore] public string Icon => ((char)(Amount < 0 ? PrisaviaFaRegularIconsEnum.ArrowUp : PrisaviaFaRegularIconsEnum.ArrowDown)).ToString();

    [JsonIgnore] public Color IconColor => Amount < 0 ? PrisaviaSettings.AppColors.PrisaviaRed : PrisaviaSettings.AppColors.PrisaviaGreen;
}
