/*
 * Chooses how a notification card looks from its template type, with the text template as the
 * catch-all.
 */
using TordeVo.Models;

namespace TordeVo.Resources.Templates;

/// <summary>
/// Picks a notification card's template from the kind of content the notification carries.
/// </summary>
public class NotificationCardsDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate NotificationTextDataTemplate { get; set; }

    public DataTemplate NotificationImageDataTemplate { get; set; }

    public DataTemplate NotificationOnlyImageDataTemplate { get; set; }

    /// <summary>
    /// Text-and-image maps to NotificationImageDataTemplate and image-only to
    /// NotificationOnlyImageDataTemplate. Any other type, a null type, or an item that is not an
    /// AppNotificationModel falls to the text template.
    /// </summary>
    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        => (item as AppNotificationModel)?.NotificationTemplateType switch
        {
            AppNotificationTemplateType.TextAndImage => NotificationImageDataTemplate,
            AppNotificationTemplateType.ImageOnly => NotificationOnlyImageDataTemplate,
            _ => NotificationTextDataTemplate
        };
}
