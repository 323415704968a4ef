namespace TordeVo.Services.Interfaces;

/// <summary>
/// Cria e tenta registrar o token de push do app assim que possível (login, cadastro, splash).
/// </summary>
public interface IPushTokenService
{
    /// <summary>
    /// Garante que o token de push esteja registrado no backend para o usuário.
    /// Opcionalmente aceita o token já obtido.
    /// </summary>
    Task TryRegisterPushTokenAsync(string? token = null);

    /// <summary>
    /// Indica se existe algum token ainda não registrado no backend no dispositivo.
    /// </summary>
    bool IsPushTokenPending();
}
