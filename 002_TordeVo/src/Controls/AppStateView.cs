namespace TordeVo.Controls;

/// <summary>
/// Grid subclass kept as a distinct type, with no added behaviour.
/// </summary>
public class AppStateView : Grid
{
	public AppStateView()
	{
		
	}
}
