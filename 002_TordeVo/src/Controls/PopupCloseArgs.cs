/*
 * Carries the result a popup closed with, plus a link string.
 */
namespace TordeVo.Controls
{
    public class PopupCloseArgs
    {
        public PopupResult Result { get; set; }
        public string Link { get; set; }
    }
}
