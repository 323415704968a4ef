using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Helpers;
using TordeVo.Services;
using TordeVo.Services.Interfaces;
using ShareSheet = Microsoft.Maui.ApplicationModel.DataTransfer.Share;

namespace TordeVo.ViewModels.User;

/// <summary>
/// The goalkeeper's card: the page shows the image from the card's link; the card can be saved,
/// its link copied or opened, and the image shared.
/// </summary>
public partial class UserGoalkeeperSharePageViewModel : ViewModelBase
{
    private readonly ILoadingService _loadingService;

    [ObservableProperty]
    private string _pageState = "Loading";

    [ObservableProperty]
    private string _nickname;

    [ObservableProperty]
    private string _userUrl;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasImage))]
    private bool _isImageLoaded;

    public bool HasImage => IsImageLoaded;

    /// <summary>
    /// Set by the page: starts showing the image of the link.
    /// </summary>
    public Action<string> SetImage { get; set; }

    /// <summary>
    /// Set by the page: the image of the link as a PNG stream.
    /// </summary>
    public Func<string, Task<Stream>> SaveImage { get; set; }

    /// <summary>
    /// The loading shown while the image downloads; the page ends it.
    /// </summary>
    public IDisposable LoadingDisposable { get; set; }

    public UserGoalkeeperSharePageViewModel(INavigationService navigationService, ILoadingService loadingService) : base(navigationService)
    {
        _loadingService = loadingService;
    }

    public override async void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        Nickname = PrisaviaSettings.User.Current.Goalkeeper.NickName;
        UserUrl = ContentService.Instance.GetImageLink();
        PageState = null;
        LoadingDisposable = await _loadingService.ShowAsync();
        SetImage?.Invoke(UserUrl);
    }

    [RelayCommand]
    private async Task Save()
    {
        try
        {
            using var image = await SaveImage(UserUrl);
            var path = Path.Combine(FileSystem.CacheDirectory, $"{Nickname}.png");
            await using (var file = File.Create(path))
                await image.CopyToAsync(file);
            await ShareSheet.RequestAsync(new ShareFileRequest { Title = "Salvar figurinha", File = new ShareFile(path) });
        }
        catch (Exception ex)
        {
            AnalyticsService.Instance.TrackException(ex);
            await AppDialogService.ShowToastError("Não foi possível salvar a figurinha.");
        }
    }

    [RelayCommand]
    private void OpenLink() => LinkProcessor.Publish(UserUrl);

    [RelayCommand]
    private async Task CopyLink()
    {
        await Clipboard.SetTextAsync(UserUrl);
        await AppDialogService.ShowToastSuccess("Link copiado!");
    }

    /// <summary>
    /// The target ("Instagram", "WhatsApp", "Outros") titles the phone's share sheet.
    /// </summary>
    [RelayCommand]
    private async Task Share(string target)
    {
        var (success, filePath) = await Task.Run(() => ShareUtils.DownloadFile(UserUrl));
        if (!success)
        {
            await AppDialogService.ShowToastError("Não foi possível fazer o download da figurinha.");
            return;
        }
        await ShareSheet.RequestAsync(new ShareFileRequest { Title = target, File = new ShareFile(filePath) });
    }
}
