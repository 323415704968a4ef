/*
 * Provides calendar-boundary helpers and converts API times between UTC and the signed-in user's
 * time zone. GetSystemTimeZone maps the user's Windows zone id to an IANA id, resolves it once
 * under a lock and caches it in the public static fields, swapping any zone with daylight saving
 * for a fixed-offset copy. The two conversion methods use that cached zone when a user and zone id
 * are set, and the device zone otherwise. TestTimezone reports to analytics whether the platform
 * applies daylight saving to a São Paulo date.
 */
using TordeVo.AppConfig;
using TordeVo.Services;

namespace PrisaVia.Extensions;

public static class DateTimeExtensions
{
	private static readonly Object tzLock = new();
	public static String CurrentUserIanaTimeZone;
	public static TimeZoneInfo CurrentUserSystemTimeZone;

	public static DateTime FirstDayOfTheYear(this DateTime date)
	{
		return new DateTime(date.Year, 1, 1);
	}

	public static DateTime FirstDayOfMonth(this DateTime date)
	{
		return new DateTime(date.Year, date.Month, 1);
	}

	public static DateTime FirstDayOfWeek(this DateTime date)
	{
		// 0-6 (Domingo = 0)
		Int32 currentDayOfWeek = (Int32)date.DayOfWeek;
		Int32 sundayAjuster = (currentDayOfWeek + 7) % 7;
		// Steps back to that week's Sunday with the time cleared, e.g. a Wednesday (3) moves back
		// 3 days and a Sunday returns itself.
		return date.Date.AddDays(-sundayAjuster);
	}

	public static DateTime StartOfDay(this DateTime date)
	{
		// Results built with new DateTime here and above carry DateTimeKind.Unspecified whatever
		// the input's Kind.
		return new DateTime(date.Year, date.Month, date.Day, 0, 0, 0);
	}

	public static DateTime EndOfDay(this DateTime date)
	{
		return new DateTime(date.Year, date.Month, date.Day, 23, 59, 59).AddMilliseconds(999);
	}

	public static async Task TestTimezone()
	{
		try
		{
			var sao = TimeZoneInfo.FindSystemTimeZoneById("America/Sao_Paulo");
			DateTime date = new(2021, 11, 21, 23, 0, 0);

			// A true result is tracked as an exception, and the event below records either
			// outcome.
			var isDaylightSavingTime = sao.IsDaylightSavingTime(date);
			if (isDaylightSavingTime)
			{
				AnalyticsService.Instance.TrackException(new TimezoneException($"IsDaylightSavingTime should be false on {date}!"));
			}
			AnalyticsService.Instance.TrackEvent("Sistema", "IsDaylightSavingTimeBug", isDaylightSavingTime ? "True" : "False");
		}
		#region ignore
#pragma warning disable
		catch (Exception ex)
#pragma warning restore
		{
			// Failures, such as an unknown zone id, go to analytics instead of propagating.
			AnalyticsService.Instance.TrackException(ex);
		}
		catch
		{
			AnalyticsService.Instance.TrackException(new Exception("Erro nativo desconhecido no TestTimezone"));
		}
		#endregion
	}

	public static TimeZoneInfo GetSystemTimeZone()
	{
		lock (tzLock)
		{
			if (string.IsNullOrWhiteSpace(CurrentUserIanaTimeZone))
			{
				// Territory "001" picks the default IANA zone for the Windows id; this is computed
				// once, so later TimeZoneId changes are ignored while the field is set.
				CurrentUserIanaTimeZone = TimeZoneConverter.TZConvert.WindowsToIana(PrisaviaSettings.User.TimeZoneId, "001");
			}
			if (CurrentUserSystemTimeZone != null)
			{
				return CurrentUserSystemTimeZone;
			}
			TimeZoneInfo tz = null;
			tz = TimeZoneInfo.FindSystemTimeZoneById(CurrentUserIanaTimeZone);
			if (tz.SupportsDaylightSavingTime)
			{
				// Keeps the base offset but has no adjustment rules and DST disabled, so
				// conversions use the standard offset all year.
				CurrentUserSystemTimeZone = TimeZoneInfo.CreateCustomTimeZone("Brazil_NO_DST", tz.BaseUtcOffset, "Brazil_NO_DST", "Brazil_NO_DST", "Brazil_NO_DST", null, true);
			}
			else
			{
				CurrentUserSystemTimeZone = tz;
			}

			return CurrentUserSystemTimeZone;
		}
	}

	public static DateTime FromUtcToLocalApiTime(this DateTime utcDateTime)
	{
		DateTime actualUserTimeZoneDate;
		// A Local value is taken as already being in the user's zone and is returned unchanged.
		if (utcDateTime.Kind == DateTimeKind.Local)
		{
			// Evita que uma data com kind = Local seja convertida
			actualUserTimeZoneDate = utcDateTime;
		}
		else if (PrisaviaSettings.User.Current != null && !string.IsNullOrWhiteSpace(PrisaviaSettings.User.TimeZoneId))
		{
			// SpecifyKind below makes Unspecified inputs count as UTC before conversion.
			TimeZoneInfo userTimeZone = GetSystemTimeZone();
			// Converte para o fuso horário do usuário
			actualUserTimeZoneDate = TimeZoneInfo.ConvertTime(DateTime.SpecifyKind(utcDateTime, DateTimeKind.Utc), userTimeZone);
		}
		else
		{
			actualUserTimeZoneDate = utcDateTime.ToLocalTime();
		}
		return actualUserTimeZoneDate;
	}

	public static DateTime FromLocalApiTimeToUtc(this DateTime localDateTime)
	{
		DateTime actualUserTimeZoneDate;
		if (PrisaviaSettings.User.Current != null && !string.IsNullOrWhiteSpace(PrisaviaSettings.User.TimeZoneId))
		{
			TimeZoneInfo userTimeZone = GetSystemTimeZone();

			// Evita que uma data com kind = Local seja convertida
			if (localDateTime.Kind == DateTimeKind.Local)
			{
				// ConvertTimeToUtc throws for a Local-kind value paired with a zone other than
				// TimeZoneInfo.Local, so the Kind is cleared and the clock time is read in the
				// user's zone.
				localDateTime = DateTime.SpecifyKind(localDateTime, DateTimeKind.Unspecified);
			}
			// Converte do fuso horário do usuário para UTC
			actualUserTimeZoneDate = TimeZoneInfo.ConvertTimeToUtc(localDateTime, userTimeZone);
		}
		else
		{
			// The device zone is used, and ToUniversalTime treats Unspecified values as local.
			actualUserTimeZoneDate = localDateTime.ToUniversalTime();
		}
		return actualUserTimeZoneDate;
	}
}
