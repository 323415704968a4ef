namespace TordeVo.Services;

using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using TordeVo.Common.Extensions;
using static TordeVo.Services.FirebaseConstants;

public interface IFirebaseAnalytics
{
	void SetUserId(string userId);
	void LogEvent(string name);
	void LogEvent(string name, string property, object value);
	void LogEvent(string name, params (string property, object value)[] parameters);

	void LogScreenView(string screenName);

	///<summary>Reports an action the user did in the app, like clicking on a custom UI element.</summary>
	///<param name="actionName">Event name. This value should consist of up to 40 alphanumeric characters. Acceptable values are in the following regular expression: [A-Za-z][A-Za-z0-9_]{0,39}
	///Note that event names are case-sensitive and that logging two events whose names differ only in case will result in two distinct events. Also, do not use the "firebase_" prefix for events or parameters as it's reserved</param>
	void LogAction(string actionName, params (string propertyName, object value)[] parameters);

	void LogAction(string actionName, string actionValue, params (string propertyName, object value)[] parameters);

	void SetUserProperty(string property, string value);

	/// <summary>
	/// Default interface method: caller info fills filePath and member, so call sites pass only
	/// parameters. Any exception is swallowed so that logging never breaks the command that called
	/// it.
	/// </summary>
	void LogCommand([CallerFilePath] string filePath = "", [CallerMemberName] string member = "", params (string propertyName, object value)[] parameters)
	{
		try
		{
			if (filePath.HasValue())
			{
				// Splitting on '\\' keeps only the last segment of a Windows-style path, and the
				// extension is then dropped. For example, "C:\src\LoginViewModel.cs" becomes
				// "LoginViewModel".
				filePath = filePath.Split('\\').Last();
				filePath = Path.GetFileNameWithoutExtension(filePath);
			}

			string actionKey = $"{filePath}.{member}";
			// The "File.Member" key is capped at 100 characters through TruncateStart before it is
			// sent as the action value.
			actionKey = actionKey.TruncateStart(100, false);

			LogAction(
				AppActions.prisavia_app_acao_comando,
				actionKey,
				parameters);
		}
		catch (Exception ex)
		{
		}
	}

	void LogConvocationAction(string actionName, DateTime convocationStartTime)
	{
		// Signed whole seconds from now until the start, rounded, so the value is negative once
		// the start has passed. For example, a start 90.6 s ahead gives 91.
		var seconds = (long)Math.Round((convocationStartTime - DateTime.Now).TotalSeconds);

		LogAction(
			actionName,
			parameters: new[]
			{
				(AppParameters.param_prisavia_app_convocacao_segundos_para_inicio, (object)seconds),
			});
	}

	/// <summary>
	/// Same calculation as the overload above, but this one also forwards actionValue.
	/// </summary>
	void LogConvocationAction(string actionName, string actionValue, DateTime convocationStartTime)
	{
		var seconds = (long)Math.Round((convocationStartTime - DateTime.Now).TotalSeconds);

		LogAction(
			actionName,
			actionValue,
			parameters: new[]
			{
				(AppParameters.param_prisavia_app_convocacao_segundos_para_inicio, (object)seconds),
			});
	}
}
