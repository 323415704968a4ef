/*
 * Plain subclass of the MAUI Border whose constructor adds nothing.
 */
namespace TordeVo.Controls;

public class AppFrame : Microsoft.Maui.Controls.Border
{
	public AppFrame()
	{
		
	}
}
