/*
 * Schedules local notifications through Plugin.LocalNotification: a game reminder before a
 * convocation starts and a terms-confirmation reminder a few minutes from now. Both build their
 * request through CreateNotificationSchedule, which first asks for notification permission when it
 * is not enabled, and Show then hands the scheduled request to the notification center. The
 * notification id passed in is the one CancelScheduleReminderNotification later cancels.
 */
using TordeVo.Models;
using TordeVo.Services.Interfaces;
using Plugin.LocalNotification;
using Plugin.LocalNotification.AndroidOption;
using System.Text.Json;

namespace TordeVo.Services;

public class ReminderNotificationService
    : IReminderNotificationService
{
    public async Task<bool> ScheduleReminderNotification(GoalkeeperConvocationCard convocationCard, int minutesBefore = 50)
    {
        var minimumHoursBefore = 4;
        var convocationStart = convocationCard.Start;
        var absolutTimeDifference = convocationStart - DateTime.Now;
        // Games less than four hours away get no reminder and false is returned. Example: start
        // 20:00, now 17:00 gives 3 hours, so false; now 15:00 gives 5 hours, so the reminder is
        // set for 19:10 with the default 50 minutes.
        if (absolutTimeDifference.TotalHours < minimumHoursBefore)
            return false;

        var notificationTime = convocationStart.AddMinutes(-minutesBefore);

        // The quoted 'às' in the format is literal text, so a 19:30 start reads "às 19:30".
        var updateNotification = $"🔔 Você tem um jogo daqui a pouco {convocationCard.Start:'às' HH:mm} no {convocationCard.Place.Name}";

        // Using the convocation id as the notification id lets CancelScheduleReminderNotification
        // remove this reminder with that same id.
        var request = await CreateNotificationSchedule($"Não esqueça!", updateNotification, convocationCard.Id, notificationTime);

        await LocalNotificationCenter.Current.Show(request);
        return true;
    }

    public async Task<bool> ScheduleFirstTimeTermsReminder(int notificationId)
    {
        var notificationTime = DateTime.Now.AddMinutes(4);
        
        // Returned with the notification as JSON; the given id is stored under the "convocationId"
        // key.
        var returningData = new Dictionary<string, string>
        {
            { "type", "first_time_terms" },
            { "convocationId", notificationId.ToString() }
        };

        var request = await CreateNotificationSchedule(
            $"⚠️ ATENÇÃO - Confirme sua presença", 
            $"Abra o aplicativo agora e confirme sua participação no jogo.", 
            notificationId, 
            notificationTime,
            returningData);

        await LocalNotificationCenter.Current.Show(request);
        return true;
    }

    public void CancelScheduleReminderNotification(int convocationId)
    {
        LocalNotificationCenter.Current.Cancel(convocationId);
    }

    private async Task<NotificationRequest> CreateNotificationSchedule(
        string title, 
        string body, 
        int notificationId, 
        DateTime notifyTime,
        Dictionary<string, string>? request = null)
    {
        // The permission result is not checked; the request is built and returned either way.
        await RequestSchedulePermission();

        // Serialized to JSON when data is given; otherwise the request carries an empty string.
        var returningData = request != null 
            ? JsonSerializer.Serialize(request) 
            : null;

        var notification = new NotificationRequest
        {
            NotificationId = notificationId,
            Title = title,
            Description = body,
            Sound = "boxing_bell_lembrete.wav",
            Android = new AndroidOptions
            {
                ChannelId = "ReminderChannel",
                IconSmallName = { ResourceName = "ic_prisavia2d" }
            },
            Schedule = { NotifyTime = notifyTime },
            ReturningData = returningData ?? string.Empty
        };

        return notification;
    }

    private static async Task RequestSchedulePermission()
    {
        // Checks if notification permissions are already granted
        if (!await LocalNotificationCenter.Current.AreNotificationsEnabled()) //Permission is not granted 
            await LocalNotificationCenter.Current.RequestNotificationPermission(); //Requests Permission
    }
}
