namespace TordeVo.Strategy.Interfaces;

/// <summary>
/// Interface para estratégias de validação de telefones
/// </summary>
public interface IPhoneValidatorStrategy
{
    /// <summary>
    /// Valida se o telefone fornecido atende aos critérios da estratégia
    /// </summary>
    /// <param name="phone">Telefone a ser validado</param>
    /// <returns>True se o telefone é válido, False caso contrário</returns>
    bool IsValid(string phone);
}
