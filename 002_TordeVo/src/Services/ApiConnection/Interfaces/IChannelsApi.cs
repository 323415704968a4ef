/*
 * Declares a Refit client for chat channel GET endpoints. Each returns Refit's ApiResponse, so
 * HTTP status is inspected rather than thrown.
 */
using TordeVo.Models.ChatApiModels;
using Refit;

namespace TordeVo.Services.ApiConnection.Interfaces;

public interface IChannelsApi
{
    [Get("/api/channels/getallchannelnames")]
    Task<ApiResponse<ICollection<string>>> GetAllChannelNamesAsync([Query] string externalUserId, CancellationToken cancellationToken = default);
    [Get("/api/channels/getallparticipants")]
    Task<ApiResponse<ICollection<ParticipantModel>>> GetAllParticipantsAsync([Query] string channelName, CancellationToken cancellationToken = default);
    /// <summary>
    /// CollectionFormat.Multi repeats the channelsNames query key once per name instead of joining
    /// the names into one value.
    /// </summary>
    [Get("/api/channels/getchannelmessagessummary")]
    Task<ApiResponse<ICollection<ChannelMessagesSummaryModel>>> GetChannelMessagesSummaryAsync([Query(CollectionFormat.Multi)] IEnumerable<string> channelsNames, [Query] string externalUserId, CancellationToken cancellationToken = default);
}
