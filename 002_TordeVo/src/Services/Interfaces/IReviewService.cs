namespace TordeVo.Services.Interfaces;

/// <summary>
/// Serviço para solicitar avaliação do app na loja (Google Play / App Store)
/// </summary>
public interface IReviewService
{
    /// <summary>
    /// Solicita ao sistema operacional a exibição do diálogo nativo de avaliação da loja.
    /// </summary>
    Task RequestReviewAsync();
}
