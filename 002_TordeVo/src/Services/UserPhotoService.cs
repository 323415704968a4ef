/*
 * Lets the user take or pick a photo, uploads it as the profile image and returns the new image
 * URL. SelectAndUploadImageAsync runs the picker on the main thread, keeps a loading popup around
 * the work and hands the chosen file to UploadAndGetImageUrlAsync. That method downsizes and
 * encodes the image, sends it to the API, stores the returned URL in the current user's settings
 * and, for a goalkeeper with a nickname, clears the cached image link. Both return null instead of
 * a URL when the work fails or is cancelled.
 */
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using TordeVo.Interfaces;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Services.Interfaces;
using TordeVo.ViewModels.User;
using FFImageLoading;
using FFImageLoading.Cache;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Graphics.Platform;
using Serilog;

namespace TordeVo.Services;

public class UserPhotoService : IUserPhotoService
{
    private readonly IApiServices _apiServices;
    private readonly IImageOrientationService _imageOrientationService;
    private readonly ILoadingService _loadingService;
    private readonly ILocalizationResourceManager _localizationResource;
    
    public UserPhotoService(
        IApiServices apiServices,
        IImageOrientationService imageOrientationService,
        ILoadingService loadingService,
        ILocalizationResourceManager localizationResource)
    {
        _apiServices = apiServices;
        _imageOrientationService = imageOrientationService;
        _loadingService = loadingService;
        _localizationResource = localizationResource;
    }

    public async Task<string?> SelectAndUploadImageAsync(string action)
    {
        FileResult? selectedPhoto = null;
        
        var isIos =  DeviceInfo.Current.Platform == DevicePlatform.iOS;
        
        IDisposable? loadingDisposable = null;

        try
        {
            // Off iOS the loading popup is shown before the picker opens and its message is
            // changed after; on iOS it is shown only once a photo has been chosen.
            if (!isIos)
            {
                loadingDisposable = await _loadingService.ShowAsync(_localizationResource["WaitingPhotoMessage"]);
            }

            await AppUtils.RunOnMainThreadIfNeededAsync(async () =>
            {
                // An action other than "Take" or "Choose" leaves the photo null, so the method
                // returns null.
                selectedPhoto = action switch
                {
                    "Take" => await _imageOrientationService.CapturePhotoAsync(new MediaPickerOptions { Title = _localizationResource["TakePhotoActionTitle"]}),
                    "Choose" => await _imageOrientationService.PickPhotoAsync(new MediaPickerOptions { Title = _localizationResource["PickPhotoActionTitle"]}),
                    _ => selectedPhoto
                };
            });

            if (selectedPhoto == null)
            {
                loadingDisposable?.Dispose();
                return null;
            }

            if (isIos)
            {
                loadingDisposable = await _loadingService.ShowAsync(_localizationResource["UpdatingPhotoMessage"]);
            }
            else
            {
                await _loadingService.UpdateMessageAsync(_localizationResource["UpdatingPhotoMessage"]);
            }

            // A null URL from the upload is returned as is, with no alert here; only thrown
            // exceptions reach the alert below.
            var imageUrl = await UploadAndGetImageUrlAsync(selectedPhoto, 2000);
            
            loadingDisposable?.Dispose();
            return imageUrl;
        }
        catch (Exception ex)
        {
            // Any exception hides the popup, shows a generic alert and is tracked before null is
            // returned.
            loadingDisposable?.Dispose();
            await AppDialogService.ShowAlertAsync(_localizationResource["PhotoNotWorkedAlertText"]);
            AnalyticsService.Instance.TrackException(ex);
            return null;
        }
    }

    public async Task<string?> UploadAndGetImageUrlAsync(FileResult photo, int maxResolution = 2000)
    {
        var stream = await photo.OpenReadAsync();
        var image = PlatformImage.FromStream(stream);

        // A stream that cannot be decoded yields null with no message.
        if (image == null)
            return null;

        // Downsized against maxResolution, then encoded as JPEG at quality 0.7 and turned into a
        // Base64 string.
        var resized = image.Downsize(maxResolution, true).AsBase64(ImageFormat.Jpeg, 0.7f);

        // The limit applies to the Base64 text: 5,320,000 characters hold about 3,990,000 bytes of
        // JPEG, since Base64 uses four characters for every three bytes.
        if (resized.Length > 5320000)
        {
            await AppDialogService.ShowAlertAsync(_localizationResource["ProcessedImageTooLargeMessage"]);
            return null;
        }

        var call = await _apiServices.UpdateProfileImageAsync(resized);

        if (!call.Success)
        {
            return null;
        }

        await AppDialogService.ShowToastSuccess(_localizationResource["PhotoUpdatedToast"]);

        // Quotes are stripped from the returned text before it is used as a URL.
        var newUrl = call.Result.Replace("\"", string.Empty);
        // The ticks query makes each upload produce a new URL string even when the server returns
        // the same address.
        var imageUrl = $"{newUrl}?t={DateTime.UtcNow.Ticks}";

        PrisaviaSettings.CurrentUser.ImageUrl = imageUrl;
        PrisaviaSettings.User.SaveUserData();

        AccountDetails.CheckPending();

        // Se o usuário é um goleiro, com um nome registrado, atualiza a imagem dele
        if (PrisaviaSettings.IsGoalkeeper && PrisaviaSettings.User.Current.Goalkeeper.NickName.HasValue())
        {
            var imageLink = ContentService.Instance.GetImageLink();
            // Removes every cached copy of that link so the new photo is fetched.
            await ImageService.Instance.InvalidateCacheEntryAsync(imageLink, CacheType.All, false);
        }

        return imageUrl;
    }
}
