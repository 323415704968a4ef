// Stand-in for the VirtualListView package, which this machine cannot get: only the members the app
// calls. The adapter hands the list its items; the list makes every item from its template, one under
// the other (nothing is virtualised: there is no screen to scroll).
namespace Microsoft.Maui.Adapters
{
    public interface IVirtualListViewAdapter
    {
        int Count { get; }
        object? GetItem(int index);
    }

    public class VirtualListViewAdapter<T>(IList<T> items) : IVirtualListViewAdapter
    {
        public int Count => items.Count;
        public object? GetItem(int index) => items[index];
    }
}

namespace Microsoft.Maui.Controls
{
    using Microsoft.Maui.Adapters;

    public class VirtualListView : ContentView
    {
        public static readonly BindableProperty AdapterProperty = BindableProperty.Create(nameof(Adapter), typeof(IVirtualListViewAdapter), typeof(VirtualListView),
            propertyChanged: (b, _, _) => ((VirtualListView)b).Refresh());

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(VirtualListView),
            propertyChanged: (b, _, _) => ((VirtualListView)b).Refresh());

        public IVirtualListViewAdapter? Adapter { get => (IVirtualListViewAdapter?)GetValue(AdapterProperty); set => SetValue(AdapterProperty, value); }
        public DataTemplate? ItemTemplate { get => (DataTemplate?)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

        void Refresh()
        {
            var items = new VerticalStackLayout();
            for (var i = 0; Adapter is not null && ItemTemplate is not null && i < Adapter.Count; i++)
            {
                var item = (View)ItemTemplate.CreateContent();
                item.BindingContext = Adapter.GetItem(i);
                items.Children.Add(item);
            }
            Content = items;
        }
    }
}
