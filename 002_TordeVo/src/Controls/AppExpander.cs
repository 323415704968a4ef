/*
 * Plain subclass of the toolkit Expander that adds no behaviour.
 */
using CommunityToolkit.Maui.Views;

namespace TordeVo.Controls;

public class AppExpander : Expander
{
	public AppExpander()
	{
		
	}
}
