/*
 * Extends the range-capable observable collection with pass-through constructors and a private
 * callback that runs a supplied access action while holding a lock.
 */
namespace TordeVo;

public class AppObservableCollection<T>: Sharpnado.CollectionView.ViewModels.ObservableRangeCollection<T>
{
	public AppObservableCollection()
	{
	}
	
	public AppObservableCollection(IEnumerable<T> collection) : base(collection) { }

	private void ObservableCollectionCallback (System.Collections.IEnumerable collection, object context, Action accessMethod, bool writeAccess)
    {
		// Locking on the collection itself means any code locking on this instance waits while
		// accessMethod runs.
		lock (collection)
    	{
            if (accessMethod is null)
            {
                return;
            }

            accessMethod();
        }
    }
}
