using TordeVo.AppConfig;

namespace TordeVo.Services;

/// <summary>
/// The content the backend publishes as files: the goalkeeper's share card.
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
}
