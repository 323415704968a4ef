/*
 * A base view model for pages whose content comes from an IAppDataSource. Initialize runs the base
 * setup, then awaits LoadData, which fetches from the source and stores the result in the
 * observable Data property. Only after that does it call the AfterInitialized hook.
 */
using TordeVo.DataSources;
using TordeVo.Services.ApiConnection;
using Prism.Events;
using Prism.Navigation;
using System.Diagnostics.CodeAnalysis;

namespace TordeVo.ViewModels;

public class ViewmodelBaseData<TData, TDataLoader> : ViewModelBase
{
    #region Properties

    private TData _data;
    public TData Data { get => _data; set => SetProperty(ref _data, value); }

    public IAppDataSource<TData> DataSource { get; }


    #endregion

    public ViewmodelBaseData(INavigationService navigationService, IAppDataSource<TData> dataSource) : base(navigationService)
    {
        DataSource = dataSource;
    }

    /// <summary>
    /// An override that skips base must assign Data itself, or the Data property stays unset.
    /// </summary>
    public virtual async Task<TData> LoadData()
    {
        var data = await DataSource.GetData();

        Data = data;

        return data;
    }

    [SuppressMessage("Critical Code Smell", "S3216:\"ConfigureAwait(false)\" should be used", Justification = "<Pending>")]
    public override async void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        // AfterInitialized runs only once this await completes, so overrides can rely on Data
        // being assigned.
        await LoadData();

        AfterInitialized();
    }

    public virtual void AfterInitialized()
    {
    }
}
