// Prism's navigation mode, not the maps one that MAUI's implicit usings also bring in.
global using NavigationMode = Prism.Navigation.NavigationMode;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using TordeVo.Controls;
using TordeVo.Interfaces;
using TordeVo.Services;
using TordeVo.StaticData;
using Prism.Events;
using Prism.Navigation;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using TordeVo.Extensions;
namespace TordeVo.ViewModels;

public partial class ViewModelBase
    : ObservableObject,
        IInitialize,
        INavigationAware,
        INavigatedAware,
        IDestructible
{
    private string _title = null;
    private string _subTitle = null;

    /// <summary>
    /// Starts true through the constructor. Execute clears it to block re-entry while an action
    /// runs.
    /// </summary>
    private bool _canExecute;

    #region Services

    #endregion

    #region Properties

    public AppContentPage View { get; set; }
    public INavigationService NavigationService { get; private set; }

    public bool IsInitialized { get; set; }

    /// <summary>
    /// False by default, so actions registered with ExecuteOnPropertyChanged do nothing until a
    /// subclass sets this to true.
    /// </summary>
    public bool ListenToPropertyChanges { get; set; }
    public RelayCommand PageGoBackCommand { get; set; }

    public string Title
    {
        get { return _title; }
        set { SetProperty(ref _title, value); }
    }

    public string SubTitle
    {
        get { return _subTitle; }
        set { SetProperty(ref _subTitle, value); }
    }

    #endregion

    #region Variaveis

    public bool CanExecute
    {
        get { return _canExecute; }
        set { SetProperty(ref _canExecute, value); }
    }

    /// <summary>
    /// The list is created on the first subscription only. Destroy checks IsValueCreated so it does
    /// not create the list just to iterate it.
    /// </summary>
    protected Lazy<List<SubscriptionToken>> _subscriptionTokens = new Lazy<List<SubscriptionToken>>(() => new List<SubscriptionToken>());

    /// <summary>
    /// Holds at most one action per property name.
    /// </summary>
    private Dictionary<string, Action> _propertyChangedActions = new Dictionary<string, Action>();

    #endregion

    public ViewModelBase(INavigationService navigationService)
    {
        NavigationService = navigationService;

        // Removed again in Destroy.
        PropertyChanged += ViewModelBase_PropertyChanged;

        // Starts true so that the first Execute.Block call on this view model is let through.
        CanExecute = true;
        PageGoBackCommand = new RelayCommand(PageGoBack);

        AppUtils.LogApp("ViewModel", GetType().Name);
    }

    private void PageGoBack()
    {
        // View must be assigned before this command runs.
        View.GoBackTapped();
    }

    [RelayCommand]
    public void NavigateTo(String pageName)
    {
        // The navigation task is not awaited, so this returns before navigation finishes and its
        // result is ignored.
        NavigationService.NavigateExAsync(pageName);
    }

    #region Property Changed

    /// <summary>
    /// Registering the same property name again replaces the earlier action, so only the latest
    /// action runs.
    /// </summary>
    public void ExecuteOnPropertyChanged(string propertyName, Action action)
    {
        if (!_propertyChangedActions.ContainsKey(propertyName))
        {
            _propertyChangedActions.Add(propertyName, action);
        }
        else
        {
            _propertyChangedActions[propertyName] = action;
        }
    }

    #endregion

    #region Event Subscription

    public void ExecuteOnPubSubEvent<TEvent>(Action action) where TEvent : PubSubEvent, new()
    {
        // The token is kept so that Destroy can dispose the subscription.
        _subscriptionTokens.Value.Add(AppUtils.SubscribeEvent<TEvent>(action));
    }

    public void ExecuteOnPubSubEvent<TEvent, TPayload>(Action<TPayload> action) where TEvent : PubSubEvent<TPayload>, new()
    {
        _subscriptionTokens.Value.Add(AppUtils.SubscribeEvent<TEvent, TPayload>(action));
    }

    #endregion

    #region Interfaces Methods
    public virtual void Initialize(INavigationParameters parameters)
    {
        // Overrides must call base for IsInitialized to become true.
        IsInitialized = true;
    }

    public virtual void OnNavigatedFrom(INavigationParameters parameters)
    {
    }

    public virtual void OnNavigatedTo(INavigationParameters parameters)
    {
    }

    #endregion

    #region Private Methods

    private void ViewModelBase_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (!ListenToPropertyChanges)
            return;

        if (_propertyChangedActions.ContainsKey(e.PropertyName))
        {
            // Runs synchronously on whichever thread raised PropertyChanged.
            _propertyChangedActions[e.PropertyName].Invoke();
        }
    }
    #endregion

    internal async Task<bool> CanGoBackAsync()
    {
        var canGoBack = true;

        // Only view models that implement ICanGoBack can refuse back navigation; all others always
        // allow it.
        if (this is ICanGoBack iCanGoBackVm)
            canGoBack = await iCanGoBackVm.CanGoBack();

        return canGoBack;
    }

    internal async Task GoBackAsync()
    {
        if (await CanGoBackAsync())
        {
            // Navigation is labeled with the page title, or with the view model's type name when
            // the title is null.
            var pageName = View.Title ?? GetType().Name;

            var navResult = await NavigationService.GoBackExAsync(pageName);

            // When navigation fails, an error toast shows the exception message, or a fixed text
            // when there is no exception.
            if (!navResult.Success)
                await AppDialogService.ShowToastError(navResult.Exception?.Message ?? "oi");
        }
        else
        {
            await AppDialogService.ShowSnackBarError("Ação não permitida");
        }
    }

    #region Destroy
    public virtual void Destroy()
    {
        PropertyChanged -= ViewModelBase_PropertyChanged;
        // After this, ExecuteOnPropertyChanged can no longer be called, so Destroy must be the
        // last call on the view model.
        _propertyChangedActions = null;

        if (_subscriptionTokens.IsValueCreated)
        {
            foreach (var suscriptionItem in _subscriptionTokens.Value)
            {
                suscriptionItem.Dispose();
            }
        }
    }

    #endregion
}
