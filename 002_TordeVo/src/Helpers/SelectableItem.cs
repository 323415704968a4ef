/*
 * Adds a selection flag to an item; setting IsSelected goes through the inherited SetProperty.
 */
namespace TordeVo.Helpers;

public class SelectableItem<T> : ValidationItem<T>
{
    private bool _isSelected;
    public SelectableItem(T item, bool isSelected = false) : base(item)
    {
        Item = item;
        IsSelected = isSelected;
    }

    public bool IsSelected
    {
        get => _isSelected;
        set => SetProperty(ref _isSelected, value);
    }
}
