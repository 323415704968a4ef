namespace TordeVo.Localization;

/// <summary>
/// Resource keys the models read through the localization manager.
/// </summary>
public static class LocalizationItem
{
    public const string TodayWord = nameof(TodayWord);
    public const string TomorrowWord = nameof(TomorrowWord);
    public const string PaymentNotMadeMessage = nameof(PaymentNotMadeMessage);
    public const string RandomGoalkeeperName = nameof(RandomGoalkeeperName);
}
