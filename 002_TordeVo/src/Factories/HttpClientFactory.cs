/*
 * Builds HttpClient instances. An API client gets the backend base address, a bearer token when
 * one is stored, a device User-Agent and the install-referrer headers. A plain client (forApi
 * false) gets none of these. SetDeviceUserAgent builds the agent string once and caches it in
 * PrisaviaSettings.AppInfo.UserAgent, so later clients reuse the cached value.
 */
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using TordeVo.Services;
using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace TordeVo.Factories;

public class HttpClientFactory
{
    public static HttpClient New(bool forApi = true)
    {
        var http = new HttpClient();

        if (forApi)
        {
            http.BaseAddress = new Uri(PrisaviaSettings.Backend.ApiBaseUrl);

            // A blank or whitespace token sends no Authorization header, rather than an empty
            // Bearer value.
            if (!string.IsNullOrWhiteSpace(PrisaviaSettings.Auth.Token))
            {
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", PrisaviaSettings.Auth.Token);
            }
        }

        if (forApi)
        {
            SetDeviceUserAgent(http);

            // The three headers are added only when referrer data exists. Click and install times
            // are sent as their ToString text.
            if (PrisaviaSettings.Tracking.InstallReferrer != null)
            {
                http.DefaultRequestHeaders.Add("prisavia-install-referrer", PrisaviaSettings.Tracking.InstallReferrer.ReferrerUrl);
                http.DefaultRequestHeaders.Add("prisavia-install-clicktime", PrisaviaSettings.Tracking.InstallReferrer.ReferrerClickTime.ToString());
                http.DefaultRequestHeaders.Add("prisavia-install-installtime", PrisaviaSettings.Tracking.InstallReferrer.InstallTime.ToString());
            }
        }

        return http;
    }

    public static void SetDeviceUserAgent(HttpClient http)
    {
        string uaBasic = "", ua = "";

        if (PrisaviaSettings.AppInfo.UserAgent.IsNullOrEmpty())
        {
            uaBasic = AppInfo.PackageName + "/" + PrisaviaSettings.AppInfo.Version;
            // Parentheses are stripped and commas become dots so the User-Agent parser accepts the
            // parts as product tokens. For example, manufacturer "Maker" with model "Phone (5G),
            // v2" contributes "Maker Phone 5G. v2".
            ua = $"{uaBasic} {DeviceInfo.Manufacturer} {DeviceInfo.Model} {DeviceInfo.Platform} {DeviceInfo.VersionString}".Replace(")", "").Replace("(", "").Replace(",", ".");

            if (!http.DefaultRequestHeaders.UserAgent.TryParseAdd(ua))
            {
                AnalyticsService.Instance.TrackException(new TordeVoException("User-Agent inválido, usando default..."), ("User-Agent", ua));

                // The fallback keeps only package/version. The exception is tracked together with
                // the rejected string.
                http.DefaultRequestHeaders.UserAgent.TryParseAdd(uaBasic);
            }

            // The cache stores whatever the header ended up holding, so the fallback agent is also
            // reused on later calls.
            PrisaviaSettings.AppInfo.UserAgent = http.DefaultRequestHeaders.UserAgent.ToString();
        }
        else
        {
            http.DefaultRequestHeaders.UserAgent.TryParseAdd(PrisaviaSettings.AppInfo.UserAgent);
        }
    }
}
