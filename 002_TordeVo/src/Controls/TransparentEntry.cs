namespace TordeVo.Controls;

/// <summary>
/// Entry with no background or underline (TransparentEntryHandler); the Entry mapping in
/// MainApplication leaves it out.
/// </summary>
public class TransparentEntry : Entry
{
}
