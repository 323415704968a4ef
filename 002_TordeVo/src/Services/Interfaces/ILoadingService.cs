/*
 * ShowAsync returns an IDisposable, and the message can change before HideAsync.
 */
namespace TordeVo.Services.Interfaces;

public interface ILoadingService
{
    Task<IDisposable> ShowAsync(string message = "Carregando...");
    Task UpdateMessageAsync(string message);
    Task HideAsync();
}
