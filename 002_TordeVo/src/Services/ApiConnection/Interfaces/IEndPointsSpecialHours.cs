using Refit;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Models.ChatApiModels;

namespace TordeVo.Services.ApiConnection.Interfaces;

/// <summary>
/// Refit applies this header to every call in the interface, so each endpoint asks for JSON. Each
/// call returns ApiResponse, so HTTP errors come back in the response rather than being thrown, and
/// callers must check it before reading the content. The wallet statement requires start and end,
/// while cashback takes them as optional; type and status carry no default, so callers must pass
/// them even when null.
/// </summary>
[Headers("Accept: application/json")]
public interface IEndPointsSpecialHours
{
    #region Wallet Endpoints (API V2)

    /// <summary>
    /// Busca entradas de cashback do goleiro
    /// </summary>
    /// <param name="start">Data de início (opcional)</param>
    /// <param name="end">Data de fim (opcional)</param>
    [Get("/api/v2/cashback/entries")]
    Task<ApiResponse<ICollection<CashbackEntryModel>>> GetCashbackEntriesAsync(
        [Query] string? start = null,
        [Query] string? end = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Busca extrato da carteira do goleiro
    /// </summary>
    /// <param name="start">Data de início (obrigatório)</param>
    /// <param name="end">Data de fim (obrigatório)</param>
    /// <param name="type">Tipo de movimentação (opcional)</param>
    /// <param name="status">Status (opcional)</param>
    /// <param name="index">Página do resultado (opcional)</param>
    /// <param name="count">Quantidade de itens por página (opcional)</param>
    [Get("/api/v2/wallet/statement")]
    Task<ApiResponse<ICollection<WalletEntryModel>>> GetWalletStatementAsync(
        [Query] string start,
        [Query] string end,
        [Query] string? type,
        [Query] string? status,
        [Query] int? index = null,
        [Query] int? count = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Busca transferências pendentes aguardando processamento
    /// </summary>
    [Get("/api/transfer/pending")]
    Task<ApiResponse<List<PendingTransferModel>>> GetPendingTransfersAsync(CancellationToken cancellationToken = default);

    #endregion

    #region Chat Endpoints

    /// <summary>
    /// Busca mensagem de invite com dados da convocação
    /// </summary>
    [Get("/api/chat/message")]
    Task<ApiResponse<InviteMessageModel>> GetInviteMessageAsync([Query] int id, CancellationToken cancellationToken = default);

    /// <summary>
    /// Busca mensagens de invite com filtros opcionais
    /// </summary>
    [Get("/api/chat/messages")]
    Task<ApiResponse<ICollection<InviteMessageModel>>> GetInviteMessagesAsync(
        [Query] int? inviteId,
        [Query] bool received,
        [Query] bool viewed,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Envia uma mensagem de chat
    /// </summary>
    [Post("/api/chat/send")]
    Task<ApiResponse<int>> SendChatMessageAsync([Body] ChatSendModel model, CancellationToken cancellationToken = default);

    /// <summary>
    /// Marca mensagens como recebidas
    /// </summary>
    [Put("/api/chat/received")]
    Task<ApiResponse<object>> MarkMessagesAsReceivedAsync([Body] int[] ids, CancellationToken cancellationToken = default);

    /// <summary>
    /// Marca mensagens como visualizadas
    /// </summary>
    [Put("/api/chat/viewed")]
    Task<ApiResponse<object>> MarkMessagesAsViewedAsync([Body] int[] ids, CancellationToken cancellationToken = default);

    /// <summary>
    /// Busca pendências de chat
    /// </summary>
    [Get("/api/chat/pending")]
    Task<ApiResponse<ICollection<ChatPendingModel>>> GetChatPendingAsync(CancellationToken cancellationToken = default);

    #endregion
}
