using Refit;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TordeVo.Models.ChatApiModels;

namespace TordeVo.Services.ApiConnection.Interfaces;

/// <summary>
/// API de mensagens do chat (server-to-client notifications).
/// </summary>
public interface IMessagesApi
{
    /// <summary>
    /// Busca mensagens de um canal específico do usuário.
    /// </summary>
    /// <param name="channelName">Nome do canal (ex: "conversation-private-44")</param>
    /// <param name="externalUserId">ID externo do usuário (ex: "user-327")</param>
    [Get("/api/messages/getmessages")]
    Task<ApiResponse<ICollection<MessageModel>>> GetMessagesAsync(
        [Query] string channelName,
        [Query] string externalUserId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Busca mensagens pendentes de um ou múltiplos canais para o usuário logado.
    /// </summary>
    /// <param name="channelsNames">Nomes dos canais (ex: "user-35", "user-special-35", "user-alert-35", "private-sport-35")</param>
    /// <param name="externalUserId">ID externo do usuário (ex: "user-35")</param>
    [Get("/api/messages/getpendingmessages")]
    Task<ApiResponse<ICollection<MessageModel>>> GetPendingMessagesAsync(
        [Query(CollectionFormat.Multi)] IEnumerable<string> channelsNames,
        [Query] string externalUserId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Marca mensagens como recebidas.
    /// </summary>
    [Put("/api/messages/setreceived")]
    Task<ApiResponse<string>> SetReceivedAsync([Query] int messageId, [Body(BodySerializationMethod.Serialized)] object? emptyBody = null, CancellationToken cancellationToken = default);

    /// <summary>
    /// Marca mensagens como visualizadas.
    /// </summary>
    [Put("/api/messages/setviewed")]
    Task<ApiResponse<string>> SetViewedAsync([Query] int messageId, [Body(BodySerializationMethod.Serialized)] object? emptyBody = null, CancellationToken cancellationToken = default);
}
