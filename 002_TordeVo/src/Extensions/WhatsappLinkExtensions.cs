namespace TordeVo.Extensions;

public static class WhatsappLinkExtensions
{
    private const string WhatsappSupportLink = "https://api.whatsapp.com/send?phone=5500000000000";

    /// <summary>
    /// The text as an HTML link to the support's WhatsApp, for the app's HTML messages.
    /// </summary>
    public static string ToWhatsappLink(this string text) => $"<a href='{WhatsappSupportLink}'>{text}</a>";
}
