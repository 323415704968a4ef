/*
 * Fetches chat messages from the chat backend through the shared API handler, which runs each call
 * and wraps its outcome in an ApiResultNew with the loading popup off. Each request builds its
 * Refit client from the chat base URL and the chat Refit settings, not the general backend's.
 */
using Refit;
using TordeVo.AppConfig;
using TordeVo.Helpers;
using TordeVo.Models.ChatApiModels;
using TordeVo.Services.ApiConnection.Interfaces;

namespace TordeVo.Services.ApiConnection;

/// <summary>
/// Messages from the chat backend, which has its own base URL and plain JSON settings.
/// </summary>
public class ChatApiService : IChatApiService
{
    private readonly IApiHandler _apiHandler;

    public ChatApiService(IApiHandler apiHandler)
    {
        _apiHandler = apiHandler;
    }

    /// <summary>
    /// Refit's RestService.For builds a new client on each read of this property, so the chat base
    /// URL is read again for every call.
    /// </summary>
    private static IMessagesApi Api => RestService.For<IMessagesApi>(PrisaviaSettings.Backend.ChatApiBaseUrl, RefitConfigurationHelper.GetChatRefitSettings());

    public Task<ApiResultNew<ICollection<MessageModel>>> GetMessagesAsync(string channelName, string externalUserId, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetMessagesAsync(channelName, externalUserId, cancellationToken), new ApiHandlerOptions { ShowLoading = false });

    public Task<ApiResultNew<ICollection<MessageModel>>> GetPendingMessagesAsync(IEnumerable<string> channelsNames, string externalUserId, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetPendingMessagesAsync(channelsNames, externalUserId, cancellationToken), new ApiHandlerOptions { ShowLoading = false });
}
