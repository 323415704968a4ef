namespace TordeVo.Services.Interfaces;

/// <summary>
/// Serviço responsável por gerenciar configurações do app e seu ciclo de vida
/// </summary>
public interface IAppConfigurationManager
{
    /// <summary>
    /// Obtém o link de suporte WhatsApp do serviço de configuração
    /// </summary>
    Task<string> GetSupportLinkAsync(bool forceRefresh = false);
    
    /// <summary>
    /// Determina se o modal de atualização do app deve ser exibido
    /// </summary>
    Task<bool> GetShowImmediatelyInAppUpdateModalAsync(bool forceRefresh = false);
}
