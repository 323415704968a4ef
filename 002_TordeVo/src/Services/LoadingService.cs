/*
 * Shows one loading popup at a time on the Mopups popup stack, doing all popup work on the main
 * thread. ShowAsync pushes a popup with the given or a localized default message and returns the
 * service itself as an IDisposable, so a using block hides the popup when it ends.
 * UpdateMessageAsync changes the current popup's text and HideAsync removes it. Both read the
 * popup reference and visibility flag that ShowAsync sets and HideAsync clears.
 */
using System.Runtime.CompilerServices;
using TordeVo.Controls;
using TordeVo.Services.Interfaces;
using LocalizationResourceManager.Maui;
using Mopups.Interfaces;

namespace TordeVo.Services;

using LoadingControl = Controls.LoadingPopup;

public class LoadingService : ILoadingService, IDisposable
{
    private readonly IPopupNavigation _navigation;
    private LoadingControl? _loadingPopup;
    private bool _isVisible;

    private readonly ILocalizationResourceManager _loc;
    public LoadingService(ILocalizationResourceManager loc)
    {
        _loc = loc;
        _navigation = Mopups.Services.MopupService.Instance;
    }

    public async Task<IDisposable> ShowAsync(string? message = null)
    {
        return await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            message = string.IsNullOrWhiteSpace(message) 
                ? _loc["ShowLoadingDefault"] 
                : message;
    
            // Garante que o popup anterior seja removido antes de criar um novo
             if (_isVisible && _loadingPopup != null && Mopups.Services.MopupService.Instance.PopupStack.Contains(_loadingPopup))
             {
                 await HideAsync();
             }
    
            // Só cria um novo popup se não estiver visível
            if (_loadingPopup != null && Mopups.Services.MopupService.Instance.PopupStack.Contains(_loadingPopup))
            {
                // Reached when the previous popup is still on the stack, for example because its
                // removal failed; the caller gets a handle to that popup, which keeps its old
                // message.
                return this;
            }
            
            _loadingPopup = new LoadingControl(message);

            // Without a window whose page is set there is nothing to host the popup, so the call
            // logs a warning and returns without marking anything visible.
            if (Microsoft.Maui.Controls.Application.Current?.Windows.Count > 0 &&
                Microsoft.Maui.Controls.Application.Current.Windows[0].Page != null)
            {
                // A popup of the same type already on the stack, even one pushed outside this
                // service, blocks the push.
                if (Mopups.Services.MopupService.Instance.PopupStack.All(p => p.GetType() != _loadingPopup.GetType()))
                {
                    await _navigation.PushAsync(_loadingPopup);
                }
                else
                {
                    Serilog.Log.Warning("Tentativa de adicionar popup duplicado detectada. A operação foi ignorada.");
                }
            }
            else
            {
                Serilog.Log.Warning("Não foi possível exibir o loading popup: nenhuma janela principal disponível.");
                return this;
            }

            _isVisible = true;
            return this; 
        });
    }

    public async Task UpdateMessageAsync(string message)
    {
        await MainThread.InvokeOnMainThreadAsync(() =>
        {
            // Does nothing when no popup exists, such as before the first show or after a
            // successful hide.
            _loadingPopup?.SetMessage(message);
        });
    }

    public async Task HideAsync()
    {
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            if (
                _isVisible && _loadingPopup != null && 
                Mopups.Services.MopupService.Instance.PopupStack.Contains(_loadingPopup)
                )
            {
                try
                {
                    // The reference and flag are cleared only after a successful removal, so a
                    // failed removal can be retried; a popup that another call showed meanwhile
                    // stays the one to hide.
                    var popup = _loadingPopup;
                    await _navigation.RemovePageAsync(popup, true);
                    if (_loadingPopup == popup)
                    {
                        _loadingPopup = null;
                        _isVisible = false;
                    }
                }
                catch (Exception e)
                {
                    // A failed removal is logged and not rethrown, so callers awaiting HideAsync
                    // or leaving a using block do not see it.
                    Serilog.Log.Error($"Erro ao remover o popup de loading: {e}");
                }
            }
        });
    }

    /// <summary>
    /// Dispose returns at the first await, so the hide may still be running when the caller
    /// continues.
    /// </summary>
    public async void Dispose()
    {
        await HideAsync();
    }
}
