namespace TordeVo.Models.GeneralApiModels;

public class CashbackEntryModel
{
}
