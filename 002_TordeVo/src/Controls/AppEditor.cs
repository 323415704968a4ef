/*
 * Plain subclass of the MAUI Editor that adds no behaviour.
 */
namespace TordeVo.Controls;

public class AppEditor : Editor
{
	public AppEditor()
	{
	}
}
