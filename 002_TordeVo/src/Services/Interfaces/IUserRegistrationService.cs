using TordeVo.Models.GeneralApiModels;

namespace TordeVo.Services.Interfaces
{
    /// <summary>
    /// Coordenador central para processo de cadastro de usuário (API)
    /// </summary>
    public interface IUserRegistrationService
    {
        /// <summary>
        /// Executa cadastro completo
        /// </summary>
        /// <returns>True se cadastro foi bem-sucedido</returns>
        Task<bool> RegisterUserAsync(UserInboundModel userModel, string password, string? email);
    }
}
