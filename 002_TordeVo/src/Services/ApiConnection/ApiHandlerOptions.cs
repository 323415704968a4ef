using LocalizationResourceManager.Maui;

namespace TordeVo.Services.ApiConnection;
using System;

/// <summary>
/// Parâmetros opcionais para o loading e cache e timouts.
/// </summary>
public class ApiHandlerOptions
{
	public string LoadingMessage { get; set; }                         // ex: "wait saving data"
	public string LoadingMessageKey { get; set; }                      // ex: "ResourceKey"
	public object[] LoadingMessageArgs { get; set; }                   // args de string.Format
	public Func<ILocalizationResourceManager, string> LoadingMessageFactory { get; set; } // construtor programático
	/// <summary>
	/// Loading is on unless turned off.
	/// </summary>
	public bool ShowLoading { get; set; } = true;
	/// <summary>
	/// When set, a cached value is returned without calling the server; success results are stored
	/// under this key.
	/// </summary>
	public string CacheKey { get; set; }                               // ex: "allSports"
	public TimeSpan? CacheExpiration { get; set; }                     // override de AppCache
	/// <summary>
	/// When null, the handler's default of 20 seconds is used.
	/// </summary>
	public TimeSpan? Timeout { get; set; }                             // override de timeout, default = DefaultTimeout

	/// <summary>
	/// Returns a new instance each time, so changing it never affects other calls.
	/// </summary>
	public static ApiHandlerOptions Default => new();
}
