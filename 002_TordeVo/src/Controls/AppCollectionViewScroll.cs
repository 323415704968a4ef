/*
 * The property's change callback does the scrolling. Binding the same item again does not scroll,
 * because the callback runs only when the value changes.
 */
namespace TordeVo.Controls;

/// <summary>
/// A list that scrolls to the item bound to ScrollToItemWithConfig, as that item's Config says.
/// </summary>
public class AppCollectionViewScroll : CollectionView
{
	public static readonly BindableProperty ScrollToItemWithConfigProperty =
		BindableProperty.Create(nameof(ScrollToItemWithConfig), typeof(IConfigurableScrollItem), typeof(AppCollectionViewScroll), propertyChanged: ScrollToItem);

	public IConfigurableScrollItem ScrollToItemWithConfig
	{
		get => (IConfigurableScrollItem)GetValue(ScrollToItemWithConfigProperty);
		set => SetValue(ScrollToItemWithConfigProperty, value);
	}

	static void ScrollToItem(BindableObject bindable, object oldValue, object newValue)
	{
		// Clearing the binding to null scrolls nothing.
		if (newValue is IConfigurableScrollItem item)
		{
			// An item with no Config scrolls with a new ScrollToConfiguration's default position
			// and animation.
			var config = item.Config ?? new ScrollToConfiguration();
			((AppCollectionViewScroll)bindable).ScrollTo(item, position: config.ScrollToPosition, animate: config.Animated);
		}
	}
}
