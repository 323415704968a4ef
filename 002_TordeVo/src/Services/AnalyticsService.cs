/*
 * Collects analytics events and error reports behind one static access point. AnalyticsService
 * holds a replaceable shared IAnalyticsService, which is an AppCenterAnalyticsService by default.
 * Event names pass through GetEventName, and properties pass through GetProperties, which can add
 * details of the signed-in user. Two TrackException overloads send to Sentry as scope tags. The
 * overload taking a dictionary sends to Crashes.TrackError, and events and breadcrumbs go to
 * Analytics.TrackEvent.
 */
namespace TordeVo.Services
{
    using System;
    using System.Collections.Generic;
    using System.Web;
    using TordeVo;
    using TordeVo.AppConfig;
    using TordeVo.Common.Extensions;
    using TordeVo.Models.Enums;
    using TordeVo.Models.GeneralApiModels;
    using TordeVo.Services;
    using TordeVo.ViewModels.Convocation;
    using TordeVo.Views.Auth;
    using TordeVo.Views.Convocation;
    using Sentry;

    public class AnalyticsService
    {
        public static IFirebaseAnalytics Firebase { get; set; }


        public static IAnalyticsService Instance { get; set; } = new AppCenterAnalyticsService();
    }
    public class AppCenterAnalyticsService : IAnalyticsService
    {

        public void StartUserSession(string userId)
        {
            AppCenter.SetUserId(userId);
        }

        /// <summary>
        /// Adds entries to dic, or to a new dictionary when dic is null, and returns it. With
        /// addUserDetails false nothing is added, so TrackEvent(eventName) sends an empty property
        /// set. Entries go in through Dictionary.Add, so a passed dictionary that already holds one
        /// of these keys makes the call throw ArgumentException.
        /// </summary>
        public Dictionary<string, string> GetProperties(bool addUserDetails = false, Dictionary<string, string> dic = null)
        {
            if (dic == null)
                dic = new Dictionary<string, string>();

            if (PrisaviaSettings.Auth.IsLogged && PrisaviaSettings.User.Current != null)
            {
                if (addUserDetails)
                {
                    dic.Add("User", PrisaviaSettings.User.Current.FullName);
                    dic.Add("UserId", PrisaviaSettings.User.Current.Id);
                    dic.Add("UserRole", PrisaviaSettings.User.Current.AppIsGoalkeeper ? "Goleiro" : "Contratante");
                    dic.Add("AppVersion", PrisaviaSettings.AppInfo.Version ?? "-");
                }
            }
            else if (addUserDetails)
            {
                // Reached when nobody is signed in or there is no current user. The stored user
                // name is reported, or NOT_FOUND when it has no value.
                if (PrisaviaSettings.User.UserName.HasValue())
                    dic.Add("UserName", PrisaviaSettings.User.UserName);
                else
                    dic.Add("UserName", "NOT_FOUND");
            }

            return dic;
        }

        public void BreadCrumb
            (
            [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "",
            [System.Runtime.CompilerServices.CallerFilePath] string callerFilePath = "",
            [System.Runtime.CompilerServices.CallerLineNumber] int callerLineNumber = 0
            )
        {
            // Sends one property whose key is the calling member and whose value is path:line, for
            // example Save with Page.cs:42.
            Analytics.TrackEvent("BreadCrumb", new Dictionary<string, string> { { callerMemberName, $"{callerFilePath}:{callerLineNumber}" } });
        }

        public void TrackEvent(PrisaviaAnalyticsEvents analyticsEvent)
        {
            Analytics.TrackEvent(
                GetEventName(analyticsEvent.ToString()),
                GetProperties()
                );
        }

        public void TrackEvent(string eventName)
        {
            eventName = GetEventName(eventName);

            Analytics.TrackEvent(eventName, GetProperties());
        }

        public void TrackEvent(string eventName, string eventType, string eventValue)
        {
            eventName = GetEventName(eventName);

            var dic = new Dictionary<string, string> { { eventType, eventValue } };

            Analytics.TrackEvent(eventName, GetProperties(false, dic));
        }

        public void TrackException(Exception exception, params (string Property, string Value)[] parameters)
        {
            var dic = GetProperties(true);

            foreach (var (key, value) in parameters)
            {
                // Indexer assignment, so a parameter with the same key as a user detail replaces
                // it, and a later duplicate replaces an earlier one.
                dic[key] = value;
            }

            LogExceptionToSentry(exception, dic);
        }

        /// <summary>
        /// Outside production the suffix _HLOG is appended, so login becomes login_HLOG and a null
        /// name becomes _HLOG. In production a null name becomes an empty string.
        /// </summary>
        public string GetEventName(string eventName)
        {
            if (!PrisaviaSettings.IsRunningOnProductionEnviroment)
            {
                return eventName + "_HLOG";
            }

            return eventName ?? "";
        }

        public void TrackException(Exception exception, (string Property, string Value)[] parameters = null, [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "", [System.Runtime.CompilerServices.CallerFilePath] string callerFilePath = "", [System.Runtime.CompilerServices.CallerLineNumber] int callerLineNumber = 0)
        {
            var dic = GetProperties(true);

            if (parameters != null)
            {
                foreach (var (key, value) in parameters)
                {
                    dic[key] = value ?? "-";
                }
            }

            // These are set after the parameters, so the three caller keys win over any parameter
            // with the same name.
            dic["CallerMemberName"] = callerMemberName;
            dic["CallerFilePath"] = callerFilePath;
            dic["CallerLineNumber"] = callerLineNumber.ToString();

            LogExceptionToSentry(exception, dic);
        }

        private void LogExceptionToSentry(Exception exception, Dictionary<string, string> data)
        {
            // Each entry becomes a tag on the current scope before CaptureException runs in the
            // same callback, so the captured event carries the tags.
            SentrySdk.ConfigureScope(scope =>
            {
                foreach (var pair in data)
                {
                    scope.SetTag(pair.Key, pair.Value);
                }

                SentrySdk.CaptureException(exception);
            });
        }

        private void TrackExceptionInternal(Exception exception, Dictionary<string, string> data)
        {
            Crashes.TrackError(exception, data);
        }

        /// <summary>
        /// Reports to Crashes.TrackError instead of Sentry. The three caller keys are added to the
        /// caller's own dictionary, so a key already present makes Add throw. When data is null,
        /// only the user details from GetProperties are sent.
        /// </summary>
        public void TrackException(Exception exception, Dictionary<string, string> data, [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "", [System.Runtime.CompilerServices.CallerFilePath] string callerFilePath = "", [System.Runtime.CompilerServices.CallerLineNumber] int callerLineNumber = 0)
        {
            if (data != null)
            {
                data.Add("CallerMemberName", callerMemberName);
                data.Add("CallerFilePath", callerFilePath);
                data.Add("CallerLineNumber", callerLineNumber.ToString());
            }

            TrackExceptionInternal(exception, GetProperties(true, data));
        }

    }

    public class AppCenter
    {
        internal static void SetUserId(string userId)
        {
        }
    }

    public class Crashes
    {
        internal static void TrackError(Exception exception, Dictionary<string, string> data)
        {
        }
    }

    public class Analytics
    {
        internal static void TrackEvent(string eventName, Dictionary<string, string> properties)
        {
        }
    }
}
