/*
 * Popup outcomes: Yes, No, Null, or a click on a link.
 */
namespace TordeVo.Controls;

public enum PopupResult
{
	Yes,
	No,
	Null,
	LinkClick
}
