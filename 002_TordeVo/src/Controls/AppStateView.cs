namespace TordeVo.Controls;

/// <summary>
/// Grid subclass kept as a distinct type, with no added behaviour.
/// </summary>
public class AppStateView : Grid
{
	public AppStateView()
	{
		
	}

	/// <summary>
	/// The state of the StateContainer that shows this view.
	/// </summary>
	public string StateKey
	{
		get => CommunityToolkit.Maui.Layouts.StateView.GetStateKey(this);
		set => CommunityToolkit.Maui.Layouts.StateView.SetStateKey(this, value);
	}
}
