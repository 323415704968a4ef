namespace TordeVo.Services.Interfaces;

/// <summary>
/// Serviço para verificar existência de dados no sistema
/// </summary>
public interface IExistenceCheckService
{
    /// <summary>
    /// Verifica se um email já está em uso
    /// </summary>
    /// <param name="email">Email a ser verificado</param>
    /// <returns>True se o email já existe</returns>
    Task<bool> CheckEmailExistsAsync(string email);
    
    /// <summary>
    /// Verifica se um CPF já está em uso
    /// </summary>
    /// <param name="cpf">CPF a ser verificado (com ou sem formatação)</param>
    /// <returns>True se o CPF já existe</returns>
    Task<bool> CheckCpfExistsAsync(string cpf);
}
