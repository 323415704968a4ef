/*
 * Wraps each Refit call in a uniform result. RunAsync serves a cached value when the options name
 * a key present in AppCache; otherwise it optionally shows a loading indicator and delegates to
 * ExecuteApiCallAsync. That method races the call against a timeout, stores successful content in
 * AppCache and turns non-success statuses and every caught exception into a failed ApiResultNew
 * with a localized message. On 401 it attempts a silent re-login with the stored credentials
 * before falling back to the login screen.
 */
using TordeVo.AppConfig;
using TordeVo.Extensions;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Services.Interfaces;
using TordeVo.ViewModels.Auth;
using DryIoc;
using LocalizationResourceManager.Maui;
using Newtonsoft.Json;
using Refit;
using System.Threading.Tasks;
using TordeVo.Services.Api;

namespace TordeVo.Services.ApiConnection;

public class ApiHandler : IApiHandler
{
	private static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(20);
	private readonly ILoadingService _loadingService;
	private readonly ILocalizationResourceManager _loc;

	public ApiHandler(Services.Interfaces.ILoadingService loadingService, ILocalizationResourceManager _loc)
	{
		_loadingService = loadingService;
		this._loc = _loc;
	}

	/// <summary>
	/// Builds the localized tail appended to most error messages: the ActionTapHereLower text is
	/// turned into a link and placed in the {0} slot of the suffix format string.
	/// </summary>
	private string BuildSupportSuffix()
	{
		var actionLink = _loc["ActionTapHereLower"].ToWhatsappLink();
		return string.Format(_loc["WhatsAppSupportSuffixFormat"], actionLink);
	}

	public async Task<ApiResultNew<T>> RunAsync<T>(
		Func<Task<ApiResponse<T>>> apiCall,
		ApiHandlerOptions options = null)
	{
		// A null options argument becomes a fresh default, so loading is shown, no cache is used
		// and the 20-second DefaultTimeout applies.
		options ??= ApiHandlerOptions.Default;

		// Verifica cache
		if (!string.IsNullOrEmpty(options.CacheKey) &&
			AppCache.Instance.Exists(options.CacheKey))
		{
			// A cache hit returns before any loading indicator is shown, and apiCall is never
			// invoked.
			return ApiResultNew<T>.FromResult(AppCache.Instance.Get<T>(options.CacheKey));
		}

		// Executa com ou sem loading
		if (options.ShowLoading)
		{
			string msg = ResolveLoadingText(options);
			// The handle from ShowAsync is disposed once the awaited call finishes, whether it
			// returns or throws.
			using (await _loadingService.ShowAsync(msg))
			{
				return await ExecuteApiCallAsync<T>(apiCall, options);
			}
		}
		return await ExecuteApiCallAsync(apiCall, options);
	}

	private async Task<ApiResultNew<T>> ExecuteApiCallAsync<T>(
		Func<Task<ApiResponse<T>>> apiCall,
		ApiHandlerOptions options)
	{
		try
		{
			var responseTask = apiCall();

			// Timeout global ou específico
			var timeoutTask = Task.Delay(options?.Timeout ?? DefaultTimeout);
			// WhenAny completes with whichever task finishes first; if the delay wins, the
			// TimeoutException thrown below is caught further down and mapped to the timeout
			// message. For example, with no Timeout option, a call still pending after 20 seconds
			// yields that failure.
			var completedTask = await Task.WhenAny(responseTask, timeoutTask);

			if (completedTask == timeoutTask)
				throw new TimeoutException(_loc["RequestTimeoutMessage"]);

			var response = await responseTask;

			// Refit hands a failed send back inside the response; rethrown, it reaches the
			// connection handling below.
			if (response.Error is ApiRequestException { InnerException: { } sendFailure })
				throw sendFailure;

			if (!response.IsSuccessStatusCode)
			{
				// 401 → tenta re-login e retorna falha
				if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
				{
					return await HandleUnauthorizedAndBuildResult<T>(response.StatusCode, BuildSupportSuffix());
				}

				// outros erros → mensagem via GetErrorMessage
				return ApiResultNew<T>.Failed(
					response.StatusCode,
					GetErrorMessage((response.Error as ApiException)?.Content ?? string.Empty));
			}

			// Sucesso: salva cache se solicitado
			if (!string.IsNullOrEmpty(options.CacheKey))
			{
				// Only successful content is cached. Without a per-call CacheExpiration, the
				// app-wide ApiCallResultTimeout applies.
				AppCache.Instance.Add(
					options.CacheKey,
					response.Content,
					options.CacheExpiration ?? AppConfig.PrisaviaSettings.Cache.ApiCallResultTimeout);
			}

			return ApiResultNew<T>.FromResult(response.Content);
		}
		catch (ApiException apiEx)
		{
			AnalyticsService.Instance.TrackException(apiEx);

			// A 401 raised as an exception gets the same re-login handling as one returned inside
			// the response.
			if (apiEx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
			{
				return await HandleUnauthorizedAndBuildResult<T>(apiEx.StatusCode, BuildSupportSuffix());
			}

			string custom = string.Format(_loc["UnexpectedErrorTryAgainSupportFormat"], BuildSupportSuffix());
			return ApiResultNew<T>.FromException(apiEx, apiEx.StatusCode, custom);
		}
		catch (JsonException jsEx)
		{
			AnalyticsService.Instance.TrackException(jsEx);
			return ApiResultNew<T>.FromException(jsEx, null, string.Format(_loc["ParseErrorTryAgainSupportFormat"], BuildSupportSuffix()));
		}
		catch (HttpRequestException httpEx)
		{
			AnalyticsService.Instance.TrackException(httpEx);
			return ApiResultNew<T>.FromException(httpEx, null, _loc["NoInternetCheckNetworkTryAgainMessage"]);
		}
		catch (TimeoutException toEx)
		{
			AnalyticsService.Instance.TrackException(toEx);
			return ApiResultNew<T>.FromException(toEx, null, string.Format(_loc["TimeoutTryAgainSupportFormat"], BuildSupportSuffix()));
		}
		catch (System.IO.IOException)
		{
			// These two cases return fixed texts and, unlike the other handlers, send nothing to
			// analytics.
			return ApiResultNew<T>.Failed(
				System.Net.HttpStatusCode.ServiceUnavailable,
				"Sem conexão com a internet.");
		}
		catch (System.Net.Sockets.SocketException)
		{
			return ApiResultNew<T>.Failed(
				System.Net.HttpStatusCode.ServiceUnavailable,
				"Falha de conexão.");
		}
		catch (System.Exception ex)
		{
			AnalyticsService.Instance.TrackException(ex);
			return ApiResultNew<T>.FromException(ex, null, string.Format(_loc["GenericUnexpectedErrorTryAgainSupportFormat"], BuildSupportSuffix()));
		}
	}

	/// <summary>
	/// Chooses the loading text by priority. A factory or key that yields blank text, or a key
	/// whose formatting throws, falls through to the next step and finally to ShowLoadingDefault.
	/// </summary>
	private string ResolveLoadingText(ApiHandlerOptions options)
	{
		// 1) Builder programático tem prioridade
		if (options.LoadingMessageFactory is not null)
		{
			var text = options.LoadingMessageFactory(_loc);
			if (!string.IsNullOrWhiteSpace(text)) return text;
		}

		// 2) Texto direto
		if (!string.IsNullOrWhiteSpace(options.LoadingMessage))
			return options.LoadingMessage;

		// 3) Por string + args
		if (!string.IsNullOrWhiteSpace(options.LoadingMessageKey))
		{
			try
			{
				var rawArgs = options.LoadingMessageArgs;
				var args = rawArgs is { Length: > 0 } 
					? rawArgs 
					: Array.Empty<object>();

				// Args are applied only when present, so a keyed text is shown as is when no args
				// are given. With args [3], a text "Saving {0} items" becomes "Saving 3 items".
				return args.Length > 0
					? string.Format(_loc[options.LoadingMessageKey], args)
					: _loc[options.LoadingMessageKey];
			}
			catch { /* cai no genérico */ }
		}

		// 4) Genérico
		return _loc["ShowLoadingDefault"];
	}

	/// <summary>
	/// Tenta autenticar novamente e retorna true se obtiver sucesso.
	/// </summary>
	private async Task<bool> HandleUnauthorizedAsync()
	{
		// se já estamos logando ou nunca fizemos login, não tenta
		if ((PrisaviaSettings.Auth.IsLogginIn || !PrisaviaSettings.Auth.IsLogged) &&
			!PrisaviaSettings.Auth.IsFirstLogin)
			return false;

		try
		{
			// The flag stays set during the attempt, so other 401s arriving meanwhile hit the
			// guard above and return false instead of starting a second login, unless IsFirstLogin
			// is set. The finally block clears it on success, failure or exception.
			PrisaviaSettings.Auth.IsLogginIn = true;
			// During a first login, no snackbar is shown.
			if (!PrisaviaSettings.Auth.IsFirstLogin)
			{
				await AppDialogService.ShowSnackBar(_loc["YouWereLoggedOutReconnectingSnack"]);
			}
			
			// The login view model is resolved from the container and filled with the stored
			// credentials; its ExecuteLogin result becomes this method's result.
			var loginVM = PrisaviaSettings.Instances.Container.Resolve<LoginPageViewModel>();
			loginVM.UserName = PrisaviaSettings.User.UserName;
			loginVM.Password = PrisaviaSettings.User.Password;
			return await loginVM.ExecuteLogin(false);
		}
		catch (Exception ex)
		{
			AnalyticsService.Instance.TrackException(ex);
		}
		finally
		{
			PrisaviaSettings.Auth.IsLogginIn = false;
		}

		// Reached only when the login attempt threw.
		return false;
	}

	/// <summary>
	/// Even a successful re-login yields a failed result, so the caller must repeat the request.
	/// Only a failed re-login navigates to the login page and adds the support suffix.
	/// </summary>
	private async Task<ApiResultNew<T>> HandleUnauthorizedAndBuildResult<T>(System.Net.HttpStatusCode? statusCode, string whatsAppSupportMessage)
	{
		if (await HandleUnauthorizedAsync())
		{
			return ApiResultNew<T>.Failed(statusCode, _loc["SessionExpiredReconnectingTryAgainMessage"]);
		}
		
		await AppUtils.GoToLogin(null);
		return ApiResultNew<T>.Failed(statusCode, string.Format(_loc["SessionExpiredPleaseLoginSupportFormat"], whatsAppSupportMessage));
	}

	/// <summary>
	/// Turns an error response body into display text. When the JSON carries ModelState, every
	/// value's messages are flattened one per line; otherwise Message and ExceptionMessage are
	/// joined by a newline, and Trim drops the newline when one is missing (Message "Invalid" with
	/// no ExceptionMessage gives "Invalid"). A body that deserializes to null or fails to parse
	/// gets the generic unexpected-error text.
	/// </summary>
	public string GetErrorMessage(string message)
	{
		try
		{
			var result = JsonConvert.DeserializeObject<ModelValidationResult>(message);
			switch (result)
			{
				case not null:
				{
					var validationErrors = result.ModelState?.Values?
						.SelectMany(v => v);
					var finalMessage = validationErrors == null
						? result.Message + "\n" + result.ExceptionMessage
						: string.Join("\n", validationErrors);
					return finalMessage.Trim();
				}
				default:
					return string.Format(_loc["UnexpectedErrorTryAgainSupportFormat"], BuildSupportSuffix());
			}
		}
		catch (Exception e)
		{
			AnalyticsService.Instance.TrackException(e);
			return string.Format(_loc["UnexpectedErrorTryAgainSupportFormat"], BuildSupportSuffix());
		}
	}
}
