// Stand-in for the Sharpnado.CollectionView.Maui package, which this machine cannot get: only the members the
// app calls. An ObservableCollection that adds, removes or replaces many items with one change notification.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Sharpnado.CollectionView.ViewModels;

public class ObservableRangeCollection<T> : ObservableCollection<T>
{
    public ObservableRangeCollection() { }

    public ObservableRangeCollection(IEnumerable<T> collection) : base(collection) { }

    public void AddRange(IEnumerable<T> collection, NotifyCollectionChangedAction notificationMode = NotifyCollectionChangedAction.Add)
    {
        CheckReentrancy();
        var start = Count;
        var added = collection.ToList();
        foreach (var item in added)
            Items.Add(item);
        if (added.Count == 0)
            return;
        RaiseChanged(notificationMode == NotifyCollectionChangedAction.Add
            ? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added, start)
            : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    /// <summary>
    /// notificationMode is ignored here, so any removal raises one Reset. The library's RemoveRange
    /// raises Remove when asked to, and accepts only Remove or Reset.
    /// </summary>
    public void RemoveRange(IEnumerable<T> collection, NotifyCollectionChangedAction notificationMode = NotifyCollectionChangedAction.Reset)
    {
        CheckReentrancy();
        var removed = false;
        foreach (var item in collection.ToList())
            removed |= Items.Remove(item);
        if (removed)
            RaiseChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    public void ReplaceRange(IEnumerable<T> collection)
    {
        CheckReentrancy();
        var items = collection.ToList();
        Items.Clear();
        foreach (var item in items)
            Items.Add(item);
        RaiseChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    void RaiseChanged(NotifyCollectionChangedEventArgs e)
    {
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
        OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
        OnCollectionChanged(e);
    }
}
