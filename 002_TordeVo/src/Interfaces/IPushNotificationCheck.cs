/*
 * Synchronous check of whether the device is registered for notifications.
 */
namespace TordeVo.Interfaces;

public interface IPushNotificationCheck
{
	bool IsRegisteredForNotifications();
}
