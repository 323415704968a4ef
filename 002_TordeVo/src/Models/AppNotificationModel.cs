/*
 * Turns a notification received as NotificationModel into a bindable item that the UI can list,
 * show as a popup and mark as read. The converting constructor decides whether the item is text,
 * image or Lottie and how tall its image is. ShowPopup preloads the media, shows NotificationPopup
 * and waits for it to close. It then publishes any clicked link with tracking parameters added by
 * FixLink, and calls SetReaded. HasShownPopup and IsReaded are saved through the settings cache
 * service under the key from GetCacheKey, so later checks by ShouldShowAsPopup see them.
 */
namespace TordeVo.Models;

using System;
using AppConfig;
using Common.Extensions;
using Controls;
using Extensions;
using Factories;
using FFImageLoading;
using GeneralApiModels;
using Mopups.Pages;
using Mopups.Services;
using Serilog;
using Services;
using Prism.Mvvm;
using System.Runtime.Serialization;
using Enums.ApiEnums;

public class AppNotificationModel : BindableBase, IConfigurableScrollItem
{
    public int Id { get; set; }
    public string? Title { get; set; }
    public string? Content { get; set; }
    public string? Link { get; set; }
    public string? ImageUrl { get; set; }
    public DateTime UpdatedDateTime { get; set; }
    public bool IsShareable { get; set; }
    public string? LottieJsonUrl { get; set; }

    /// <summary>
    /// Holds the downloaded Lottie JSON text, filled only by PreLoadImage. The attribute keeps it
    /// out of data-contract serialization, so it must be loaded again after the item is read back.
    /// </summary>
    [IgnoreDataMember]
    public string? LottieJson { get; set; }
    public int ImageHeight { get; set; }

    public bool IsReaded { get; set; }

    public bool HasShownPopup { get; set; }

    public bool IsLottie { get; set; }
    public bool IsPartyTime { get; set; }

    /// <summary>
    /// Also left out of serialization, so an item restored from the cache starts with this false
    /// and will preload again.
    /// </summary>
    [IgnoreDataMember]
    public bool IsPreloaded { get; set; }
    public AppNotificationTemplateType NotificationTemplateType { get; set; }
    public ScrollToConfiguration Config { get; set; }

    public AppNotificationModel()
    {
        Config = new ScrollToConfiguration { };
    }

    public AppNotificationModel(NotificationModel notificationModel)
    {
        // Content is cleaned on the caller's NotificationModel itself, not on a copy, before it is
        // read into this item: every occurrence of this code point becomes a newline.
        var unicodeValue = Char.ConvertFromUtf32(0x2028);
        var newContent = notificationModel.Content?.Replace(unicodeValue, "\n");
        notificationModel.Content = newContent;

        Id = notificationModel.Id ?? 0;
        Title = notificationModel.Title;
        Link = notificationModel.Link;
        // A missing server time becomes the default DateTime, and that value is then converted to
        // local time.
        UpdatedDateTime = notificationModel.UpdatedDateTime.GetValueOrDefault().ToLocalTime();
        IsShareable = notificationModel.IsShareable ?? false;
        ImageUrl = notificationModel.ImageUrl;
        Content = notificationModel.Content;

        var notificationModelType = notificationModel.Type.GetValueOrDefault();
        // With no image, the constructor stops here, so IsLottie stays false and ImageHeight stays
        // 0.
        var haveImage = ImageUrl is {Length: > 0};
        if (!haveImage)
        {
            NotificationTemplateType = AppNotificationTemplateType.TextOnly;
            return;
        }

        // Any URL containing ".json", in any letter case, is treated as Lottie. The URL moves to
        // LottieJsonUrl and ImageUrl is cleared, so SetImageHeight below falls back to its default
        // height.
        IsLottie = ImageUrl.Contains(".json", StringComparison.InvariantCultureIgnoreCase);
        if (IsLottie)
        {
            LottieJsonUrl = ImageUrl;
            ImageUrl = null;
        }

        SetImageHeight();
        NotificationTemplateType = notificationModelType == NotificationModelType.Sucess ? AppNotificationTemplateType.ImageOnly : AppNotificationTemplateType.TextAndImage;
    }

    /// <summary>
    /// Adds tracking query parameters to a web link. Links that are blank, do not start with "http"
    /// or already contain "utm_" come back unchanged. A '?' already in the link makes the
    /// parameters join with '&amp;'; otherwise they start with '?'. The medium depends on
    /// fromPopup.
    /// </summary>
    public string FixLink(string link, bool fromPopup)
    {
        var unchangedLink = link;
        if (string.IsNullOrWhiteSpace(unchangedLink))
            return unchangedLink;

        if (!unchangedLink.ToLowerInvariant().StartsWith("http"))
            return unchangedLink;

        if (unchangedLink.ToLowerInvariant().Contains("utm_"))
            return unchangedLink;

        // The campaign value is built from Title, or from Id when Title is null. It is lowercased,
        // everything except a-z and spaces is removed, and spaces become underscores. For example,
        // "Promo 2x Hoje!" becomes "promo_x_hoje".
        var normalizedTitle = System.Text.RegularExpressions.Regex.Replace((Title ?? $"{Id}").ToLowerInvariant(), "[^a-z ]|[0-9]", string.Empty).Replace("  ", " ").Trim().Replace(" ", "_");
        unchangedLink += $"{(unchangedLink.Contains("?") ? "&" : "?")}utm_source=prisavia_app&utm_medium={(fromPopup ? "popup" : "notification")}&utm_campaign={normalizedTitle}";
        return unchangedLink;
    }

    /// <summary>
    /// Runs at most once per instance, because the flag is set before loading starts, so a failed
    /// load is not retried. Media is fetched only for shareable items. Lottie JSON is fetched
    /// through a cached GET with a 60-second expiration and stored in LottieJson; images are
    /// preloaded through the shared image service. Returns null only when loading throws, after
    /// logging and tracking the error.
    /// </summary>
    public async Task<AppNotificationModel?> PreLoadImage()
    {
        if (IsPreloaded)
            return this;

        IsPreloaded = true;

        var url = IsLottie ? LottieJsonUrl : ImageUrl;
        try
        {
            if (IsShareable)
            {
                var jsonText = "";
                if (IsLottie)
                {
                    using var http = HttpClientFactory.New(forApi: false);
                    jsonText = await http.GetStringWithCache(LottieJsonUrl, expiration: TimeSpan.FromSeconds(60));
                    LottieJson = jsonText;
                }
                else
                {
                    await PrisaviaSettings.Instances.ImageServiceInstance.LoadUrl(ImageUrl, TimeSpan.FromSeconds(60)).PreloadAsync(PrisaviaSettings.Instances.ImageServiceInstance);
                }
            }
        }
        catch (Exception e)
        {
            Log.Error(e, "Erro ao fazer preload da imagem ou json do lottie: {url}", url);
            AnalyticsService.Instance.TrackException(e, new[] { ("url", url) });
            return null;
        }

        return this;
    }

    /// <summary>
    /// Shows the popup when ShouldShowAsPopup allows it or force is true; the non-short-circuit '|'
    /// still calls ShouldShowAsPopup when force is set. Returns (false, true) when nothing is
    /// shown. A link click marks the item read, and canContinue becomes false only when a non-empty
    /// link was published.
    /// </summary>
    public async Task<(bool hasReaded, bool canContinue)> ShowPopup(bool force = false)
    {
        var hasReaded = false;
        var canContinue = true;
        if (ShouldShowAsPopup() | force)
        {
            await PreLoadImage();
            var popup = new NotificationPopup(this);
            await MopupService.Instance.PushAsync(popup);
            // The shown flag is saved to the cache before waiting for the popup to close, so the
            // stored copy records it as shown even if the popup never returns a result.
            HasShownPopup = true;
            PrisaviaSettings.Instances.AkavacheService.AddOrUpdateItem(this, (x) => x.GetCacheKey(), (x) => null);
            var result = await popup.PopupClosedTask;
            if (result.Result == PopupResult.LinkClick)
            {
                if (result.Link.HasValue())
                {
                    LinkProcessor.Publish(FixLink(result.Link, true));
                    canContinue = false;
                }

                hasReaded = true;
                SetReaded();
            }
        }

        return (hasReaded, canContinue);
    }

    public bool ShouldShowAsPopup() => !HasShownPopup && !IsReaded && IsShareable && (LottieJsonUrl.HasValue() || ImageUrl.HasValue());

    public void SetReaded()
    {
        IsReaded = true;
        // The item is stored again so the read flag persists. Because IsReaded is an
        // auto-property, the change is announced by hand for bindings.
        PrisaviaSettings.Instances.AkavacheService.AddOrUpdateItem(this, (x) => x.GetCacheKey(), (x) => null);
        RaisePropertyChanged(nameof(IsReaded));
    }

    void SetImageHeight()
    {
        var viewAndroidHeight = 250;
        if (ImageUrl.HasValue())
        {
            // Takes the text after the last '_' and before the first '.' that follows it. For
            // "banner_300.png" this gives 300; a URL with no parseable number keeps the default of
            // 250.
            if (int.TryParse(ImageUrl?.Split('_').LastOrDefault()?.Split('.')[0], out var parsedHeight))
                viewAndroidHeight = parsedHeight;
        }

        double divider = PrisaviaSettings.DeviceInfo.DeviceImagePixel;

        // Converts pixels to view units. For example, 300 with DeviceImagePixel 2 gives (int)150 -
        // 8 = 142.
        ImageHeight = (int) (viewAndroidHeight / divider) - 8;
    }

    public string GetCacheKey() => $"{nameof(AppNotificationModel)}-{Id}";

    /// <summary>
    /// Equality and hashing use only Id, so all items whose Id defaulted to 0 compare equal. Id
    /// must not change while the item sits in a hashed collection.
    /// </summary>
    public override bool Equals(object obj) => obj is AppNotificationModel other && Id == other.Id;

    public override int GetHashCode() => Id;
}
