/*
 * Decides whether to tell the user that a newer app version exists, running the check at most once
 * per minute. On Android it delegates to the registered IPrisaviaAppUpdateManager and stops there.
 * Elsewhere it queries the iTunes lookup service for the store listing, acts only once that
 * version has been public for a day, and compares dotted version strings after turning them into
 * integers. In production a newer store version shows an alert and then opens the store page,
 * while other environments only show a toast. Failures are reported to analytics rather than
 * thrown.
 */
using DryIoc;
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using TordeVo.Factories;
using TordeVo.Interfaces;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Newtonsoft.Json;
using Plugin.StoreReview;

namespace TordeVo.Services;

public class CheckVersionService
{
    /// <summary>
    /// Starts at MinValue so the first call always passes the one-minute throttle.
    /// </summary>
    private DateTime _lastVersionCheck = DateTime.MinValue;

    /// <summary>
    /// Returns Success false with a null date and an empty version whenever the request throws,
    /// yields null or finds no listing, so callers must check Success before using the other
    /// values.
    /// </summary>
    private async Task<(bool Success, DateTimeOffset? CurrentVersionReleaseDate, string Version)>
        GetAppStoreVersion()
    {
        const string url = "https://itunes.apple.com/lookup?bundleId=br.com.tordevo&country=BR";
        using var http = HttpClientFactory.New(false);
    
        try
        {
            var result = await http.GetJsonAs<ItunesResults>(url);
            if (result is null)
            {
                AnalyticsService.Instance.TrackException(new TordeVoException($"CheckVersionService: Null result from {url}"));
            }
            else if (result.Results.Any())
            {
                // Only the first listing is read.
                return (true, result.Results[0].CurrentVersionReleaseDate, result.Results[0].Version);
            }
            else
            {
                AnalyticsService.Instance.TrackException(new TordeVoException($"CheckVersionService: No results from {url}"));
            }
        }
        catch (Exception exc)
        {
            AnalyticsService.Instance.TrackException(new TordeVoException($"CheckVersionService: Exception on {url}", exc));
        }
    
        return (false, null, "");
    }

    public async Task CheckAppVersion()
    {
        try
        {
            var nowLocal = DateTime.Now;
            var nowUtc = DateTime.UtcNow;
            // Local time drives the throttle and UTC drives the release-date check below; the
            // timestamp is updated before any work, so a call that fails still blocks another
            // attempt for a minute.
            if ((nowLocal - _lastVersionCheck).TotalMinutes > 1)
            {
                _lastVersionCheck = nowLocal;

                if (PrisaviaSettings.Platform.IsAndroid)
                {
                    var updateManager = PrisaviaSettings.Instances.Container.Resolve<IPrisaviaAppUpdateManager>();
                    updateManager?.CheckForUpdates();
                    // The store lookup below is never reached on Android.
                    return;
                }

                var (success, currentVersionReleaseDate, verString) = await GetAppStoreVersion();
                // A listing released less than a day ago is ignored: one released at 10:00 UTC is
                // acted on only from 10:00 UTC the next day. A null date makes the lifted
                // comparison false.
                if (success && (currentVersionReleaseDate?.UtcDateTime.AddDays(1) <= nowUtc))
                {
                    if (!PrisaviaSettings.AppInfo.Version.HasValue())
                    {
                        PrisaviaSettings.AppInfo.SetVersion();
                    }

                    var appVer = PrisaviaSettings.AppInfo.Version;
                    var appVerNumber = GetVersion(appVer);
                    var atomicVerNumber = GetVersion(verString);
                    
                    // Both sides go through the same encoding, so this is a numeric comparison; an
                    // unparsable store string becomes 0 and never looks newer, while an unparsable
                    // local string becomes 0 and makes any valid store version look newer.
                    if (atomicVerNumber > appVerNumber)
                    {
                        if (PrisaviaSettings.IsRunningOnProductionEnviroment)
                        {
                            // The alert and the store launch are UI work, so they run on the main
                            // thread; the store opens only after the user dismisses the alert.
                            await MainThread.InvokeOnMainThreadAsync(async () =>
                            {
                                await AppDialogService.ShowAlertAsync(
                                    $"Há uma versão mais atual do app disponível, clique em <b>Ok</b> para atualizar!",
                                    $"Atualização disponível!");

                                var packageId = (DevicePlatform.iOS == DeviceInfo.Current.Platform)
                                    ? "id0000000000"
                                    : "br.com.tordevo";
                                CrossStoreReview.Current.OpenStoreListing(packageId);
                            });
                        }
                        else
                        {
                            // Non-production builds are only notified and never sent to the store.
                            await AppDialogService.ShowToastAsync(
                                $"Há uma versão mais atual do app disponível!",
                                3);
                        }
                    }
                }
            }
        }
        catch (Exception exc)
        {
            // Any exception in the check is logged with the action name and swallowed, so callers
            // never see a failure.
            AnalyticsService.Instance.TrackException(exc, ("Action", $"{nameof(CheckVersionService)}.{nameof(CheckAppVersion)}"));
        }
    }

    /// <summary>
    /// Encodes a dotted version as one integer by keeping the first part as is and left-padding
    /// each later part to two digits: "1.2.10" becomes "1"+"02"+"10" = 10210, and "1.10.3" becomes
    /// 11003, so 1.10.3 ranks above 1.2.10. Parts with two or more digits are left unpadded.
    /// </summary>
    private int GetVersion(string version)
    {
        var verNumber = 0;
        try
        {
            var verParts = version.Split('.');
            var padVerParts = verParts.Skip(1).Select(x => x.PadLeft(2, '0')).ToList();
            padVerParts.Insert(0, verParts[0]);
            var padVerString = string.Join("", padVerParts);
            // If the joined text is not a valid int, TryParse sets verNumber to 0, which is then
            // returned.
            int.TryParse(padVerString, out verNumber);
        }
        catch (Exception exc)
        {
            // A null version throws at Split and ends up here, also returning 0.
            AnalyticsService.Instance.TrackException(exc, ("Action", $"{nameof(CheckVersionService)}.CheckVersion({version})"));
        }
        return verNumber;
    }
}

/// <summary>
/// Shape of the iTunes lookup JSON response as read by Newtonsoft.Json.
/// </summary>
public class ItunesResults
{
    [JsonProperty("resultCount")]
    public long ResultCount { get; set; }

    [JsonProperty("results")]
    public ItunesResult[] Results { get; set; }
}

public class ItunesResult
{
    [JsonProperty("fileSizeBytes")]
    public long? FileSizeBytes { get; set; }

    [JsonProperty("sellerUrl")]
    public Uri SellerUrl { get; set; }

    [JsonProperty("trackViewUrl")]
    public Uri TrackViewUrl { get; set; }

    [JsonProperty("bundleId")]
    public string BundleId { get; set; }

    [JsonProperty("trackId")]
    public long TrackId { get; set; }

    [JsonProperty("trackName")]
    public string TrackName { get; set; }

    [JsonProperty("releaseDate")]
    public DateTimeOffset ReleaseDate { get; set; }

    /// <summary>
    /// Non-nullable here; GetAppStoreVersion widens it into the nullable slot of its returned
    /// tuple.
    /// </summary>
    [JsonProperty("currentVersionReleaseDate")]
    public DateTimeOffset CurrentVersionReleaseDate { get; set; }

    [JsonProperty("releaseNotes")]
    public string ReleaseNotes { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("version")]
    public string Version { get; set; }
}
