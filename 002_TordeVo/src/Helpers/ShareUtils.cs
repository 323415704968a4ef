/*
 * Downloads a URL synchronously into the temp folder, bypassing the cache. It returns the saved
 * path, or false with an empty path after tracking the failure.
 */
using TordeVo.Services;
using System;
using System.IO;
using System.Net;
using System.Net.Cache;

namespace TordeVo.Helpers;

internal class ShareUtils
{
    public static (bool Success, string FilePath) DownloadFile(string url)
    {
        try
        {
            // Download to the local filesystem
            using var client = new WebClient(); // Using WebClient for synchronous call
            client.CachePolicy = new RequestCachePolicy(RequestCacheLevel.BypassCache);
            byte[] fileData = client.DownloadData(url); // Synchronous download

            // The name is the last segment of the URL, so ".../files/report.pdf" becomes
            // report.pdf. A file with the same name is overwritten.
            string fileName = Path.GetFileName(url);
            string localFilePath = Path.Combine(Path.GetTempPath(), fileName);

            // Save the downloaded file
            File.WriteAllBytes(localFilePath, fileData);

            return (true, localFilePath);
        }
        catch (Exception ex)
        {
            AnalyticsService.Instance.TrackException(ex);
        }
        return (false,"");
    }
}
