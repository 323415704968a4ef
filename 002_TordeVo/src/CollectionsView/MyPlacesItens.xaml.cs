/*
 * Defines a list item view for a place, with bindable properties for name, address, icon and
 * distance text and visibility that its XAML can bind to. A tap toggles the item's selection. It
 * reads the current state from the Check label's glyph, finds the enclosing ConvocationPlacePage,
 * and asks that page to select or deselect the bound PlaceResult.
 */
using TordeVo.ViewModels.Convocation;
using TordeVo.Views.Convocation;

namespace TordeVo.CollectionsView;

public partial class MyPlacesItens
{
    public static readonly BindableProperty PlaceNameProperty =
        BindableProperty.Create(nameof(PlaceName), typeof(string), typeof(MyPlacesItens));
    
    public static readonly BindableProperty AddressNameProperty =
        BindableProperty.Create(nameof(AddressName), typeof(string), typeof(MyPlacesItens));

    public static readonly BindableProperty IconItemProperty =
        BindableProperty.Create(nameof(IconItem), typeof(string), typeof(MyPlacesItens));
    
    public static readonly BindableProperty DistanceTextProperty =
        BindableProperty.Create(nameof(DistanceText), typeof(string), typeof(MyPlacesItens));

    /// <summary>
    /// Defaults to false, so the distance stays hidden unless a binding sets it.
    /// </summary>
    public static readonly BindableProperty DistanceVisibleProperty =
        BindableProperty.Create(nameof(DistanceVisible), typeof(bool), typeof(MyPlacesItens), false);
    
    public string PlaceName
    {
        get => (string)GetValue(PlaceNameProperty);
        set => SetValue(PlaceNameProperty, value);
    }

    public string AddressName
    {
        get => (string)GetValue(AddressNameProperty);
        set => SetValue(AddressNameProperty, value);
    }

    public string IconItem
    {
        get => (string)GetValue(IconItemProperty);
        set => SetValue(IconItemProperty, value);
    }

    public string DistanceText
    {
        get => (string)GetValue(DistanceTextProperty);
        set => SetValue(DistanceTextProperty, value);
    }

    public bool DistanceVisible
    {
        get => (bool)GetValue(DistanceVisibleProperty);
        set => SetValue(DistanceVisibleProperty, value);
    }

    public MyPlacesItens()
    {
        InitializeComponent();
    }
    
    private void OnItemTapped(object sender, EventArgs e)
    {
        // Taps are ignored unless the item is bound to a PlaceResult.
        if (BindingContext is not PlaceResult place)
            return;

        // Selection is read back from the glyph that the Selected visual state puts on the Check
        // label; if the glyph in that setter changes, this string must change with it.
        bool isSelected = Check.Text == "\uECCB";

        // The cast yields null when the nearest ancestor page is some other page type, and the tap
        // is then dropped.
        var page = GetParentPage() as ConvocationPlacePage;

        if (page == null)
            return;

        if (isSelected)
            page.DeselectItem(place);
        else
            page.SelectItem(place);
    }

    private Page? GetParentPage()
    {
        Element? element = this;
        // Walks up the Parent chain to the first Page; if the view is not attached to a page, the
        // walk ends at null and null is returned.
        while (element != null && element is not Page)
            element = element.Parent;

        return element as Page;
    }
}
