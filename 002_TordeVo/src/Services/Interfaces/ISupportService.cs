namespace TordeVo.Services.Interfaces;

/// <summary>
/// Serviço responsável por gerenciar chamadas de suporte
/// </summary>
public interface ISupportService
{
    /// <summary>
    /// Abre chat do WhatsApp na página de suporte
    /// </summary>
    /// <param name="showLoading">Se deve exibir loading durante o processo (padrão: true)</param>
    /// <returns>Task indicando conclusão da ação</returns>
    Task OpenWhatsappSupportAsync(bool showLoading = true);
    
    /// <summary>
    /// Obtém o link de suporte sem abrir o WhatsApp
    /// </summary>
    /// <param name="showLoading">Se deve exibir loading durante o processo (padrão: true)</param>
    /// <returns>Link de suporte do WhatsApp</returns>
    Task<string> GetSupportLinkAsync(bool showLoading = true);
}
