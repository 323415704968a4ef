/*
 * Asks the platform store for an in-app review at most once every 90 days, keeping the time of the
 * last request in preferences.
 */
using TordeVo.Services.Interfaces;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using Plugin.StoreReview;

namespace TordeVo.Services;

public class ReviewService : IReviewService
{
    const int IntervalDays = 90; // intervalo de pelo menos 90 dias
    const string LastRequestKey = "LastReviewRequestUtc";

    public async Task RequestReviewAsync()
    {
        if (!CrossStoreReview.IsSupported)
            return; // plataforma não suportada

        // DateTime.MinValue means no request was ever recorded, so the cooldown check is skipped.
        var last = Preferences.Default.Get(LastRequestKey, DateTime.MinValue);
        if (last != DateTime.MinValue && (DateTime.UtcNow - last).TotalDays < IntervalDays)
            return; // cooldown ainda ativo

        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            await CrossStoreReview.Current.RequestReview(false);
        });
        
        // Recorded only after the request call returns without throwing.
        Preferences.Default.Set(LastRequestKey, DateTime.UtcNow);
    }
}
