namespace TordeVo.Interfaces;

/// <summary>
/// Interface designada para intercepção de navegação. Permitindo que um Model da View possa ser
/// instanciar via container e alterarmos o comportamento de navegação de forma genérica.
/// </summary>
public interface ICanGoBack
{
	/// <summary>
	/// Returns a task, so callers must await it before acting on the answer.
	/// </summary>
	Task<bool> CanGoBack();
}
