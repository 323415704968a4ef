/*
 * Drives a bindable load cycle. Load sets Loading, clears Data and starts LoadAction without
 * awaiting it. InternalLoad then stores the result and sets Success, or records the base
 * exception's message and sets Error. OnFinishLoad runs in either case, and SetState marshals
 * every state change to the main thread.
 */
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Mvvm.Input;
using TordeVo.AppConfig;
using Prism.Mvvm;

namespace TordeVo.Services.ApiConnection;

public partial class DataLoader<T> : BindableBase
{
	public DataLoader(bool autoSetSuccess = true)
	{
		SetState(LayoutState.None);
		_autoSetSuccess = autoSetSuccess;
	}

	public bool ForceSetLoadingStateEvenAfterSuccess { get; set; }

	private string _error;

	public string Error
	{
		get { return _error; }
		set { SetProperty(ref _error, value); }
	}

	private LayoutState _state;
	private readonly bool _autoSetSuccess;

	public T Data { get; set; }

	public LayoutState State
	{
		get { return _state; }
		set { SetProperty(ref _state, value); }
	}

	public Func<Task<T>> LoadAction { get; set; }
	public Action<DataLoader<T>> OnFinishLoad { get; set; }


	public void SetState(LayoutState newState)
	{
		AppUtils.RunOnMainThreadIfNeeded(() => { State = newState; });
	}

	[RelayCommand]
	public void Load()
	{
		if (LoadAction == null)
		{
			return;
		}

		// A loader already in Success keeps that state during a reload unless
		// ForceSetLoadingStateEvenAfterSuccess is set.
		if (State != LayoutState.Success || ForceSetLoadingStateEvenAfterSuccess)
		{
			if (State != LayoutState.Loading)
			{
				SetState(LayoutState.Loading);
			}
		}
		Data = default;
		InternalLoad();
	}

	private async Task InternalLoad()
	{
		try
		{
			Data = await LoadAction();
			// With autoSetSuccess false, State is left unchanged after a successful load, leaving
			// the caller to set it, for example from OnFinishLoad.
			if (_autoSetSuccess)
			{
				SetState(LayoutState.Success);
			}
		}
		catch (Exception ex)
		{
			Error = ex.GetBaseException().Message;
			SetState(LayoutState.Error);
			AnalyticsService.Instance.TrackException(ex);
		}
		finally
		{
			OnFinishLoad?.Invoke(this);
		}
	}
}
