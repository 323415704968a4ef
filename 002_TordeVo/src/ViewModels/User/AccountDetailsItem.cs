using CommunityToolkit.Mvvm.ComponentModel;

namespace TordeVo.ViewModels.User;

/// <summary>
/// One profile step of the account details list: its navigation key, icon glyph, localized title
/// (read anew on each get, so it follows the language) and status.
/// </summary>
public partial class AccountDetailsItem : ObservableObject
{
    private readonly Func<string> _title;

    public AccountDetailsItem(string key, string icon, Func<string> title)
    {
        Key = key;
        Icon = icon;
        _title = title;
    }

    public string Key { get; set; }
    public string Icon { get; }
    public string Title => _title();

    /// <summary>
    /// The page to open: the key's first segment, since no step page reads the "/0/{id}" tails.
    /// </summary>
    public string Link => Key.Split('/')[0];

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsPending))]
    [NotifyPropertyChangedFor(nameof(IsComplete))]
    private AccountDetailStatus _status;

    public bool IsPending => Status == AccountDetailStatus.Pending;
    public bool IsComplete => Status == AccountDetailStatus.Completed;
    public bool IsHidden { get; set; }
    public bool IsExtraItem { get; set; }
}
