using Newtonsoft.Json;

namespace TordeVo.Common.Extensions;

public static class HttpClientExtensions
{
    /// <summary>
    /// GETs the URL and reads the JSON body as T; a failed status throws HttpRequestException.
    /// </summary>
    public static async Task<T?> GetJsonAs<T>(this HttpClient http, string url)
    {
        using var response = await http.GetAsync(url);
        response.EnsureSuccessStatusCode();
        return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
    }
}
