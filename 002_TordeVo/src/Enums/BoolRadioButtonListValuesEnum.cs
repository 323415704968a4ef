namespace TordeVo.Enums;

/// <summary>
/// The answers of a No/Yes segment, by their position: No first.
/// </summary>
public enum BoolRadioButtonListValuesEnum
{
    No = 0,
    Yes = 1
}
