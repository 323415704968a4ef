using CommunityToolkit.Maui.Behaviors;
using TordeVo.Helpers;

namespace TordeVo.Behaviors;

/// <summary>
/// The mobile phone's mask for the locale: "(11) 98765-4321" in Brazil; Argentine numbers vary in
/// length and stay as typed.
/// </summary>
public class PhoneMaskSelectorBehavior : MaskedBehavior
{
    public PhoneMaskSelectorBehavior()
    {
        Mask = LocaleHelper.IsArgentinian ? null : "(XX) XXXXX-XXXX";
    }
}
