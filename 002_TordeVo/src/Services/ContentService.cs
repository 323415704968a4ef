using TordeVo.AppConfig;
using TordeVo.Extensions;
using TordeVo.Factories;
using TordeVo.Helpers;
using TordeVo.Services.ApiConnection;
using TordeVo.ViewModels.User;

namespace TordeVo.Services;

/// <summary>
/// The content the backend publishes as files: the goalkeeper's share card, the feature switches
/// and the quiz.
/// </summary>
public class ContentService
{
    public static ContentService Instance { get; } = new();

    /// <summary>
    /// The card image of the current goalkeeper; the test environment keeps its cards apart.
    /// </summary>
    public string GetImageLink()
    {
        var folder = PrisaviaSettings.IsRunningOnTestEnviroment ? "hlog" : "public";
        return $"{PrisaviaSettings.Backend.ApiBaseUrl}/{folder}/card/{PrisaviaSettings.User.Current.Goalkeeper.NickName}.png";
    }

    /// <summary>
    /// The goalkeeper quiz's questions, kept in the cache under the key for the given time.
    /// </summary>
    public async Task<CacheItem<IEnumerable<QuizQuestion>>> GetQuizQuestionsWithCacheAsync(string key, TimeSpan expiration)
    {
        using var http = HttpClientFactory.New();
        var questions = await http.GetJsonWithCacheAs<List<QuizQuestion>>("/public/app/json/quiz.json", key, expiration);
        return CacheItem<IEnumerable<QuizQuestion>>.Create(questions.Result, questions.FromCache);
    }

    /// <summary>
    /// Reads the feature switches (features.json) into PrisaviaSettings.Features once, or again
    /// with forceRefresh; false when they could not be read.
    /// </summary>
    public async Task<bool> LoadFeaturesAsync(bool forceRefresh)
    {
        if (!forceRefresh && PrisaviaSettings.Features.Items.Count > 0)
            return true;

        try
        {
            var features = await ApiServices.Api.GetFeatures();
            PrisaviaSettings.Features.Items = features.ToDictionary(f => f.Key, f => bool.TryParse(f.Value?.ToString(), out var on) && on);
            return true;
        }
        catch (Exception ex)
        {
            AnalyticsService.Instance.TrackException(ex);
            return false;
        }
    }

    public bool GetFeatureAsBool(string name) => PrisaviaSettings.Features.IsEnabled(name);
}
