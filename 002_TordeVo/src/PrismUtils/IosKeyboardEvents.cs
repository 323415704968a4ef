using Prism.Events;

namespace TordeVo.PrismUtils;

/// <summary>
/// The iOS keyboard was shown; the payload is its height.
/// </summary>
public class IosKeyboardShowEvent : PubSubEvent<float>
{
}

public class IosKeyboardHideEvent : PubSubEvent
{
}
