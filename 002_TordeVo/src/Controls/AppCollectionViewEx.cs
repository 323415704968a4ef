/*
 * Adds a two-way SelectedItemIndex property to CollectionView that scrolls to an item when it
 * changes.
 */
namespace TordeVo.Controls;

/// <summary>
/// Holds scroll options, which default to animated and centred.
/// </summary>
public class ScrollToConfiguration
{
	public bool Animated { get; set; } = true;
	
	public ScrollToPosition ScrollToPosition { get; set; } = ScrollToPosition.Center;
}

public class AppCollectionViewEx : CollectionView
{
    #region From
    
	
	public static readonly BindableProperty SelectedItemIndexProperty =
		BindableProperty.Create(nameof(SelectedItemIndex), typeof(int), typeof(AppCollectionViewEx), 0, BindingMode.TwoWay, propertyChanged: RestoreScroll);
	
	/// <summary>
	/// Only indexes of zero or more trigger a scroll, so the -1 that ScrollToItem writes is
	/// ignored.
	/// </summary>
	static void RestoreScroll(BindableObject bindable, object oldValue, object newValue)
	{
		var collectionView = bindable as AppCollectionViewEx;
		var selectedItemIndex = (int)(newValue ?? 0);
		if (selectedItemIndex > -1)
		{
			collectionView.ScrollToItem(selectedItemIndex);
		}
	}
	public int SelectedItemIndex
	{
		get => (int)GetValue(SelectedItemIndexProperty);
		set => SetValue(SelectedItemIndexProperty, value);
	}
	public void ScrollToItem(int itemIndex)
	{
		// Resetting to -1 first lets the same index be set again and still scroll. Because the
		// binding is two-way, the -1 also flows back to the bound source.
		SelectedItemIndex = -1;
		// Scrolls without animation, moving only as far as needed to bring the item into view.
		ScrollTo(itemIndex, -1, ScrollToPosition.MakeVisible, animate: false);
	}
	#endregion

	private double _currentVerticalScrollOffset;
	private int _firstVisibleItemIndex;

	public AppCollectionViewEx():base()
	{
	}

	private void AppCollectionViewEx_Scrolled(object sender, ItemsViewScrolledEventArgs e)
	{
	
	}

	private void AppCollectionViewEx_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
	
	}

	private void AppCollectionViewEx_PropertyChanging(object sender, PropertyChangingEventArgs e)
	{
	}
}
