/*
 * Notification layouts: text only, text with an image, or image only.
 */
namespace TordeVo.Models;

public enum AppNotificationTemplateType
{
	TextOnly,
	TextAndImage,
	ImageOnly
}
