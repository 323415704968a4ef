/*
 * Declares analytics tracking: starting a user session, building property dictionaries,
 * breadcrumbs, and tracking events by enum, name or name-type-value, plus exceptions.
 */
using System.Runtime.CompilerServices;

namespace TordeVo.Services;

public enum PrisaviaAnalyticsEvents
{
    Login,
    Logout,
    Register
}

public interface IAnalyticsService
{
    void StartUserSession(string userId);
    Dictionary<string, string> GetProperties(bool addUserDetails = false, Dictionary<string, string> dic = null);
    /// <summary>
    /// The caller attributes let the compiler fill in member, file and line, so callers normally
    /// pass no arguments.
    /// </summary>
    void BreadCrumb([CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0);
    void TrackEvent(PrisaviaAnalyticsEvents analyticsEvent);
    void TrackEvent(string eventName);
    void TrackEvent(string eventName, string eventType, string eventValue);
    void TrackException(Exception exception, params (string Property, string Value)[] parameters);
    /// <summary>
    /// Unlike the params overload above, this one takes the property pairs as an optional array and
    /// also has the compiler supply caller details.
    /// </summary>
    void TrackException(Exception exception, (string Property, string Value)[] parameters = null, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0);
}
