/*
 * Declares chat message reads wrapped in ApiResultNew: one channel's messages, or pending messages
 * across several channels for one external user.
 */
using TordeVo.Models.ChatApiModels;

namespace TordeVo.Services.ApiConnection.Interfaces;

public interface IChatApiService
{
    Task<ApiResultNew<ICollection<MessageModel>>> GetMessagesAsync(string channelName, string externalUserId, CancellationToken cancellationToken = default);
    Task<ApiResultNew<ICollection<MessageModel>>> GetPendingMessagesAsync(IEnumerable<string> channelsNames, string externalUserId, CancellationToken cancellationToken = default);
}
