/*
 * Logs in by posting a password grant to the token endpoint and returns the parsed response as a
 * LoginResult. Failures are not thrown: error_description reports them as "JSON", "SSL",
 * "HTTP_ERROR" or the exception message, and each caught exception is sent to analytics once.
 */
using TordeVo.Factories;
using Newtonsoft.Json;

namespace TordeVo.Services.Api;

public class AuthService
{
    public async Task<LoginResult> Login(string username, string password)
    {
        using var http = HttpClientFactory.New(true);

        var body = new[]
        {
            new KeyValuePair<string, string>("grant_type", "password"),
            new KeyValuePair<string, string>("username", username),
            new KeyValuePair<string, string>("password", password)
        };

        Exception? loginException = null;

        var loginResult = new LoginResult();

        try
        {
            // The response status is not checked; whatever JSON body comes back is read into the
            // same result fields.
            var response = await http.PostAsync("/api/token", new FormUrlEncodedContent(body));
            var json = await response.Content.ReadAsStringAsync();
            // A body that deserializes to null is treated like unparsable JSON.
            loginResult = JsonConvert.DeserializeObject<LoginResult>(json)
                ?? new LoginResult { error_description = "JSON" };
        }
        catch (JsonException ex)
        {
            loginException = ex;
            loginResult.error_description = "JSON";
        }
        catch (HttpRequestException ex)
        {
            // Only an inner exception whose text mentions SSL is reported as "SSL".
            if (ex.InnerException != null && ex.InnerException.ToString().Contains("SSL"))
            {
                loginResult.error_description = "SSL";
            }
            else
            {
                loginResult.error_description = "HTTP_ERROR";
            }
            loginException = ex;
        }
        catch (Exception ex)
        {
            loginException = ex;
            loginResult.error_description = ex.Message;
        }
        finally
        {
            if (loginException != null)
                AnalyticsService.Instance.TrackException(loginException);
        }

        return loginResult;
    }
}

/// <summary>
/// Property names match the token response's JSON fields, which the deserializer maps by name.
/// </summary>
public class LoginResult
{
    public string? access_token { get; set; }
    public string? token_type { get; set; }
    public int expires_in { get; set; }
    public string? error { get; set; }
    public string? error_description { get; set; }
}
