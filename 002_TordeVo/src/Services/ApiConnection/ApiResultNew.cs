/*
 * Carries an API outcome as data rather than exceptions. FromResult sets Success with the payload,
 * FromException keeps the exception and uses its Message when no text is given, and Failed holds
 * only a status and message.
 */
using System;
using System.Net;

namespace TordeVo.Services.ApiConnection;

public class ApiResultNew<T>
{
	public HttpStatusCode? StatusCode { get; set; }
	/// <summary>
	/// Defaults to true, so an instance built without a factory reads as successful.
	/// </summary>
	public bool Success { get; set; } = true;
	public T Result                 { get; set; }
	public Exception Exception      { get; set; }
	public string Message           { get; set; }

	public static ApiResultNew<T> FromResult(T result) =>
		new()
		{
			Result = result,
			Success = true,
		};

	public static ApiResultNew<T> FromException(
		Exception ex,
		HttpStatusCode? statusCode = null,
		string message = null) =>
		new()
		{
			Exception  = ex,
			StatusCode = statusCode,
			Success    = false,
			Message    = message ?? ex.Message,
		};

	public static ApiResultNew<T> Failed(HttpStatusCode? statusCode, string message = null) =>
		new()
		{
			StatusCode = statusCode,
			Success    = false,
			Message    = message
		};

}
