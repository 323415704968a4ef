/*
 * Shows a square card image downloaded from a URL and lends its loading and saving to the page's
 * view model by handing it two delegates when the binding context is set. The view model calls
 * SetImage, which downloads the image with FFImageLoading and retries on error. Each retry updates
 * the shared loading service's message. On success the image control is shown and the view model
 * is flagged as loaded. Either way, the view model's loading handle is then disposed. SaveImage
 * re-reads the URL through the disk cache and returns it encoded as PNG.
 */
using CommunityToolkit.Mvvm.Input;

using FFImageLoading;
using FFImageLoading.Cache;
using FFImageLoading.Maui;

using System.Threading.Tasks;
using System.Reflection.Metadata;
using TordeVo.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Controls.Hosting;
using Prism.Navigation;
using TordeVo.ViewModels.User;
using TordeVo.AppConfig;
using TordeVo.Services;
using TordeVo.Services.Interfaces;

namespace TordeVo.Views.User;

public partial class UserGoalkeeperSharePage : AppContentPage
{
    UserGoalkeeperSharePageViewModel _vm;

    private const int MaxRetryCount = 3;
    public UserGoalkeeperSharePage()
    {
        InitializeComponent();
   
    }

    protected override void OnBindingContextChanged()
    {
        if (BindingContext is UserGoalkeeperSharePageViewModel vm)
        {
            _vm = vm;
            // The view model calls back into the page through these delegates, which are assigned
            // only when the context is this view model type.
            _vm.SetImage = SetImage;
            _vm.SaveImage = SaveImage;
        }
        base.OnBindingContextChanged();
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        CardImage.CacheType = CacheType.Disk;
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        // The card is square, with its height matching the page width once the page has been
        // measured.
        if (width > 0)
        {
            CardImageContainer.HeightRequest = width;
            CardImage.HeightRequest = width;
        }
    }

    public async Task<Stream> SaveImage(string url)
    {
        var stream = await ImageService.Instance
           .LoadUrl(url)
           .WithCache(CacheType.Disk)
           .AsPNGStreamAsync(PrisaviaSettings.Instances.ImageServiceInstance);

        return stream;
    }

    private async void SetImage(string url)
    {
        CardImageContainer.IsVisible = true;
        var result = await TryLoadImage(url);
        if (!result)
        {
            await AppDialogService.ShowToastError("Não foi possível fazer o download da figurinha após várias tentativas.");
        }

        // This runs after success and after failure, so the loading indicator closes either way;
        // clearing the field keeps a later call from disposing it again.
        _vm.LoadingDisposable?.Dispose();
        _vm.LoadingDisposable = null;
    }

    async Task<bool> TryLoadImage(string url, int retryCount = 0)
    {
        try
        {
            
            // This bridges FFImageLoading's callbacks to an awaitable result; TrySetResult ignores
            // any result after the first.
            var tcs = new TaskCompletionSource<bool>();
            var ffimageTask = ImageService.Instance
               .LoadUrl(url, TimeSpan.FromSeconds(60))
               .WithCache(CacheType.None)
               .Success(() =>
               {
                   CardImage.IsVisible = true;
                   // The download only confirms the URL works; the control then loads the image
                   // itself from the URL.
                   CardImage.Source = url;
                   
                   _vm.IsImageLoaded = true;
                   tcs.TrySetResult(true);
               })
               .Finish((i) =>
               {
                   
               })
               .Error(async (e) =>
               {
                   // retryCount starts at 0 and retries run with 1, 2 and 3 (messages 1/3 to 3/3),
                   // so up to four attempts in total; a failure at count 3 gives false.
                   if (retryCount >= MaxRetryCount) 
                   {
                       tcs.TrySetResult(false);
                       return;
                   }
                   await DryIoc.Resolver.Resolve<ILoadingService>(PrisaviaSettings.Instances.Container).UpdateMessageAsync($"Tentando novamente... ({retryCount + 1}/{MaxRetryCount})");
                   await Task.Delay(1000); // Pequeno delay
                   // The nested attempt's result passes up through each level's completion source
                   // to the first caller.
                   tcs.TrySetResult(await TryLoadImage(url, retryCount + 1));
               })
               .DownloadOnly<object>(PrisaviaSettings.Instances.ImageServiceInstance);
            ffimageTask.Configuration.HttpHeadersTimeout = 100;
            ffimageTask.Configuration.HttpReadTimeout = 100;
            // The success callback touches controls, so callbacks must run on the UI thread.
            ffimageTask.Configuration.ExecuteCallbacksOnUIThread = true;
            return await tcs.Task;
        }
        catch (Exception e)
        {
            // This catches exceptions thrown outside the callbacks; download errors go through the
            // Error callback instead.
            AnalyticsService.Instance.TrackException(e);
            await AppDialogService.ShowToastError("Não foi possível fazer o download da figurinha.");
            return false;
        }
    }
}
