using Sharpnado.TaskLoaderView;
using System.ComponentModel;

namespace TordeVo.Controls;

/// <summary>
/// Task loader notifier with callbacks for result, empty state and completion, plus holders for
/// selected items.
/// </summary>
public class AppTaskLoaderNotifier<TData> : TaskLoaderNotifier<TData>
{
	// tem que impedir o triger dos eventos 2 vezes, pois está sendo disparados uma vez da base e outra da classe.
	private bool _completed;

	public Action<TData> AfterLoadedResult { get; set; }
	public Action AfterLoadedEmpty { get; set; }
	public Action<bool> AfterCompleted { get; set; }

	public TData SelectedItem { get; set; }
	public IEnumerable<TData> SelectedItems { get; set; }

	/// <summary>
	/// Result and empty callbacks react only when the property turns true. The completion callback
	/// receives whether loading succeeded.
	/// </summary>
	private void AppTaskLoaderNotifier_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		if (e.PropertyName == nameof(ShowResult) && ShowResult)
		{
			AfterLoadedResult?.Invoke(Result);
		}

		if (e.PropertyName == nameof(ShowEmptyState) && ShowEmptyState)
		{
			AfterLoadedEmpty?.Invoke();
		}

		if (e.PropertyName == nameof(IsCompleted) && IsCompleted && !_completed)
		{
			AfterCompleted?.Invoke(IsSuccessfullyCompleted);
		}
	}
}
