using TordeVo.Models.GeneralApiModels;

namespace TordeVo.Services.ApiConnection;

/// <summary>
/// A wallet history row: the entry, its title struck out when the entry was canceled.
/// </summary>
public class WalletEntryModelWrapper(WalletEntryModel item)
{
    public WalletEntryModel Item { get; } = item;

    public TextDecorations TextDecorations => Item.Status == "Canceled" ? TextDecorations.Strikethrough : TextDecorations.None;
}
