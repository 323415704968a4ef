using TordeVo.AppConfig;
using TordeVo.Extensions;
using TordeVo.Factories;
using TordeVo.Helpers;
using TordeVo.ViewModels.User;

namespace TordeVo.Services;

/// <summary>
/// The content the backend publishes as files: the goalkeeper's share card and the quiz.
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
}
