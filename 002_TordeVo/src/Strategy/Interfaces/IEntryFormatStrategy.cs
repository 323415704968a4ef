namespace TordeVo.Strategy.Interfaces;

/// <summary>
/// Interface que define uma estratégia de formatação de entrada de texto.
/// Cada implementação deve verificar se o texto atende a um padrão específico
/// e formatar conforme necessário.
/// </summary>
public interface IEntryFormatStrategy
{
    /// <summary>
    /// Verifica se o texto fornecido atende aos critérios desta estratégia.
    /// </summary>
    /// <param name="text">Texto a ser verificado</param>
    /// <returns>true se o texto atende, false caso contrário</returns>
    bool IsValid(string text);
    
    /// <summary>
    /// Formata o texto de acordo com as regras desta estratégia.
    /// </summary>
    /// <param name="text">Texto a ser formatado</param>
    /// <returns>Texto formatado</returns>
    string Format(string text);
}
