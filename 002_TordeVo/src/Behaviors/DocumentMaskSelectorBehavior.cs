using CommunityToolkit.Maui.Behaviors;
using TordeVo.Helpers;

namespace TordeVo.Behaviors;

/// <summary>
/// The document's mask for the locale: CUIT in Argentina, CPF otherwise.
/// </summary>
public class DocumentMaskSelectorBehavior : MaskedBehavior
{
    public DocumentMaskSelectorBehavior()
    {
        Mask = LocaleHelper.IsArgentinian ? "XX-XXXXXXXX-X" : "XXX.XXX.XXX-XX";
    }
}
