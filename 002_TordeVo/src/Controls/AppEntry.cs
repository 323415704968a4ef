/*
 * Plain subclass of the MAUI Entry that adds no behaviour.
 */
namespace TordeVo.Controls;

public class AppEntry : Entry
{
	public AppEntry()
	{

	}
}
