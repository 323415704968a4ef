using CommunityToolkit.Maui.Views;

namespace TordeVo.Controls;

/// <summary>
/// LazyView subclass. TView must have a public parameterless constructor so it can be created on
/// demand.
/// </summary>
public class AppLazyView<TView> : LazyView<TView>
	where TView : View, new()
{
	public AppLazyView()
	{

	}
}
