/*
 * Builds Refit settings that read and write bodies with Newtonsoft.Json. Only the default variant
 * lets BaseApiClient adjust the serializer settings; the other two use stock settings.
 */
using TordeVo.Services.ApiConnection;
using Newtonsoft.Json;
using Refit;

namespace TordeVo.Helpers;

public static class RefitConfigurationHelper
{
    public static RefitSettings GetDefaultRefitSettings()
    {
        JsonSerializerSettings settings = new();
        BaseApiClient baseApiClient = new();
        
        // Runs before the serializer is built, so whatever this call sets on settings is in effect
        // when the serializer is created.
        baseApiClient.UpdateJsonSerializerSettingsNew(settings);
        
        NewtonsoftJsonContentSerializer serializer = new(settings);
        
        return new RefitSettings { ContentSerializer = serializer };
    }
    
    public static RefitSettings GetNoTimezoneRefitSettings()
    {
        NewtonsoftJsonContentSerializer serializer = new(new JsonSerializerSettings());
        return new RefitSettings { ContentSerializer = serializer };
    }

    public static RefitSettings GetChatRefitSettings()
    {
        NewtonsoftJsonContentSerializer serializer = new(new JsonSerializerSettings());
        return new RefitSettings { ContentSerializer = serializer };
    }
}
