// Stand-in for the Sharpnado.CollectionView.Maui package, which this machine cannot get: only the members the
// app calls. With no screen to scroll, the carousel shows the item at CurrentIndex, built from ItemTemplate
// (a View or a ViewCell).
using System.Collections;
using System.Collections.Specialized;

namespace Sharpnado.CollectionView;

public enum CollectionViewLayout { Linear, Grid, Carousel }

public enum SnapStyle { None, Start, Center }

public class CollectionView : ContentView
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CollectionView),
        propertyChanged: (b, o, n) => ((CollectionView)b).OnItemsSourceChanged((IEnumerable?)o, (IEnumerable?)n));

    public static readonly BindableProperty CurrentIndexProperty = BindableProperty.Create(nameof(CurrentIndex), typeof(int), typeof(CollectionView), 0, BindingMode.TwoWay,
        propertyChanged: (b, _, _) => ((CollectionView)b).ShowCurrent());

    public IEnumerable? ItemsSource { get => (IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public int CurrentIndex { get => (int)GetValue(CurrentIndexProperty); set => SetValue(CurrentIndexProperty, value); }
    public DataTemplate? ItemTemplate { get; set; }
    /// <summary>
    /// CollectionLayout, SnapStyle, ColumnCount, ItemSpacing, AnimateScroll and DisableScroll are
    /// only stored, and nothing here reads them; the package lays out and scrolls its items by
    /// these settings.
    /// </summary>
    public CollectionViewLayout CollectionLayout { get; set; }
    public SnapStyle SnapStyle { get; set; }
    public int ColumnCount { get; set; }
    public double ItemSpacing { get; set; }
    public bool AnimateScroll { get; set; }
    public bool DisableScroll { get; set; }

    void OnItemsSourceChanged(IEnumerable? oldSource, IEnumerable? newSource)
    {
        if (oldSource is INotifyCollectionChanged o) o.CollectionChanged -= OnItemsChanged;
        if (newSource is INotifyCollectionChanged n) n.CollectionChanged += OnItemsChanged;
        ShowCurrent();
    }

    void OnItemsChanged(object? sender, NotifyCollectionChangedEventArgs e) => ShowCurrent();

    void ShowCurrent()
    {
        var item = ItemsSource?.Cast<object>().Skip(CurrentIndex).FirstOrDefault();
        var content = item is null ? null : ItemTemplate?.CreateContent();
        var view = content as View ?? (content as ViewCell)?.View;
        if (view is null)
        {
            Content = null;
            return;
        }
        view.BindingContext = item;
        Content = view;
    }
}
