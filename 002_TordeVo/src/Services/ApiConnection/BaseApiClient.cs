using Newtonsoft.Json;

namespace TordeVo.Services.ApiConnection;

/// <summary>
/// The JSON handling that the API clients share: the backend's dates are read and written in the
/// phone's local time.
/// </summary>
public class BaseApiClient
{
    public void UpdateJsonSerializerSettingsNew(JsonSerializerSettings settings)
    {
        settings.DateTimeZoneHandling = DateTimeZoneHandling.Local;
    }
}
