using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using TordeVo.Controls;
using TordeVo.Helpers;
using TordeVo.Models;
using TordeVo.PrismUtils;
using TordeVo.PrismUtils.Constants;
using TordeVo.Services;
using TordeVo.Services.ApiConnection;
using TordeVo.Services.ApiConnection.Interfaces;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Prism.Events;
using Prism.Navigation;
using System.Collections.Specialized;

namespace TordeVo.ViewModels.Home;

public partial class NotificationsPageViewModel : ViewModelBase
{
    /// <summary>
    /// Notifications screen backed by the local cache; every change to the unread count is also
    /// broadcast to other listeners.
    /// </summary>
    private readonly IApiServices _apiServices;
    private readonly IEventAggregator _eventAggregator;
    private readonly ILocalizationResourceManager _loc;
    private int _notReadedNotificationsCount;

    [ObservableProperty]
    AppNotificationModel _itemToScrollTo;

    [ObservableProperty]
    bool _isRefreshing;
    [ObservableProperty]
    AppObservableCollection<AppNotificationModel> _notifications;
    [ObservableProperty]
    int _notificationId;
    [ObservableProperty]
    bool _isExiting;
    [ObservableProperty]
    DataLoader<ApiResultNew<IEnumerable<AppNotificationModel>>> _notificationsLoader;
    [ObservableProperty]
    int _lastSelectedNotificationIndex;

    public int NotReadedNotificationsCount
    {
        get => _notReadedNotificationsCount;
        // Every assignment publishes the new count, including decrements, so a value below zero
        // can be published if an already read item is decremented again.
        set
        {
            SetProperty(ref _notReadedNotificationsCount, value);
            _eventAggregator
                .GetEvent<NotificationsChangedEventPubSub>()
                .Publish(new NotificationsChangedEvent(value));
        }
    }
    public IAsyncRelayCommand<AppNotificationModel> ShareNotificationImageCommand { get; private set; }
    public IAsyncRelayCommand<AppNotificationModel> OpenNotificationLinkCommand { get; private set; }
    public IAsyncRelayCommand<AppNotificationModel> RemoveNotificationCommand { get; private set; }
    public IAsyncRelayCommand<AppNotificationModel> SetNotificationReadedCommand { get; private set; }
    public IAsyncRelayCommand<AppNotificationModel> OpenNotificationPopupCommand { get; private set; }
    public ScrollToConfiguration Config { get; set; } = new ScrollToConfiguration { Animated = true, ScrollToPosition = Microsoft.Maui.Controls.ScrollToPosition.MakeVisible };

    public NotificationsPageViewModel(
        INavigationService navigationService,
        IApiServices apiServices,
        IEventAggregator eventAggregator,
        ILocalizationResourceManager loc) : base(navigationService)
    {
        _apiServices = apiServices;
        _eventAggregator = eventAggregator;
        _loc = loc;
        Notifications = new AppObservableCollection<AppNotificationModel>();
        // The loader is created first and its actions are wired straight afterwards, before
        // Initialize sets it to Loading.
        NotificationsLoader = new(false);

        // This must run before ListenToPropertyChanges is turned on, because it registers the
        // IsRefreshing handler that triggers reloads.
        NotificationsLoaderExecute();

        ShareNotificationImageCommand = new AsyncRelayCommand<AppNotificationModel>(ShareNotificationImage);
        OpenNotificationLinkCommand = new AsyncRelayCommand<AppNotificationModel>(OpenNotificationLink);
        RemoveNotificationCommand = new AsyncRelayCommand<AppNotificationModel>(RemoveNotification);
        SetNotificationReadedCommand = new AsyncRelayCommand<AppNotificationModel>(SetNotificationReaded);
        OpenNotificationPopupCommand = new AsyncRelayCommand<AppNotificationModel>(OpenNotificationPopup);
        ListenToPropertyChanges = true;
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        NotificationsLoader.SetState(LayoutState.Loading);

        // The id arrives as a string; a missing or non-numeric value leaves NotificationId at 0,
        // which means nothing is waiting to be scrolled to.
        if (parameters.GetValue<string>("NotificationId").HasValue()
            && int.TryParse(parameters.GetValue<string>("NotificationId"), out int notId))
        {
            NotificationId = notId;
        }
    }

    public override void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);
        var navMode = parameters.GetNavigationMode();
        // Loads only on first arrival; returning back to the page keeps the list as it is.
        if (navMode == NavigationMode.New)
        {
            NotificationsLoader.Load();
        }
    }

    public override void OnNavigatedFrom(INavigationParameters parameters)
    {
        // Set before the base call so that a NotificationsProcessedEvent arriving while the page
        // is leaving does not start another load.
        IsExiting = true;
        base.OnNavigatedFrom(parameters);
        var navMode = parameters.GetNavigationMode();
    }

    private async Task ShareNotificationImage(AppNotificationModel arg)
    {
        if (arg is null)
        {
            return;
        }
        // Only a non-null value that has no content stops the share; a null ImageUrl passes this
        // check and reaches the download.
        if (arg.ImageUrl is not null && !arg.ImageUrl.HasValue())
        {
            return;
        }

        try
        {
            // Get permission
            var status = await Permissions.CheckStatusAsync<Permissions.PhotosAddOnly>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.PhotosAddOnly>();
            }

            // Do not have permission
            if (status != PermissionStatus.Granted)
            {
                await AppDialogService.ShowToastError(_loc["NotificationPermissionDeniedTitle"]);
                return;
            }

            // Download and share image
            var result = await Task.Run(() => ShareUtils.DownloadFile(arg.ImageUrl!));
            if (result.Success && !string.IsNullOrEmpty(result.FilePath))
            {
                var shareRequest = new ShareFileRequest
                {
                    Title = arg.Title ?? _loc["NotificationSingularTitle"],
                    File = new ShareFile(result.FilePath)
                };
                await Share.RequestAsync(shareRequest);
            }
            else
            {
                await AppDialogService.ShowToastError(_loc["ImageDownloadErrorMessage"]);
            }
        }
        catch (Exception ex)
        {
            await AppDialogService.ShowToastError(_loc["ImageShareErrorMessage"]);
            AnalyticsService.Instance.TrackException(ex);
        }
    }

    private Task OpenNotificationLink(AppNotificationModel arg)
    {
        if (!arg.Link.HasValue())
        {
            return Task.CompletedTask;
        }

        // Only the text before the first '|' is used as the link; "a | b" gives "a".
        var splitLink = arg.Link!.Split('|');
        var link = splitLink[0].Trim();

        LinkProcessor.Publish(arg.FixLink(link, false));
        arg.SetReaded();
        // Decremented even if the notification was already read.
        NotReadedNotificationsCount -= 1;
        LastSelectedNotificationIndex = Notifications.IndexOf(arg);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Removes the item at once and restores it at its old index if the server call fails.
    /// </summary>
    private Task RemoveNotification(AppNotificationModel notification)
    {
        var idx = Notifications.IndexOf(notification);
        Notifications.Remove(notification);

        // The cache entry is deleted without waiting for the server reply, so the next reload will
        // not bring the item back.
        PrisaviaSettings.Instances.AkavacheService.DeleteItem<AppNotificationModel>(notification.GetCacheKey());

        _apiServices
            .ReadNotificationAsync(notification.Id)
            .ContinueWith(x =>
            {
                // x.Result would throw here if the request itself faulted instead of returning a
                // failure result.
                if (!x.Result.Success)
                {
                    AppUtils.RunOnMainThreadIfNeeded(() =>
                    {
                        try
                        {
                            // The old index may no longer exist if the list shrank meanwhile; the
                            // exception is recorded instead of crashing.
                            Notifications.Insert(idx, notification);
                        }
                        catch (ArgumentOutOfRangeException ex)
                        {
                            ex.Data.Add("idx", idx);
                            AnalyticsService.Instance.TrackException(ex);
                        }
                        AppDialogService.ShowToastError(string.Format(_loc["RemoveNotificationErrorFormat"], x.Result.Message));
                    });
                }

                // Runs for both success and failure so that an emptied list shows the empty state.
                AppUtils.RunOnMainThreadIfNeeded(() =>
                {
                    if (Notifications.IsNullOrEmpty())
                    {
                        NotificationsLoader.SetState(LayoutState.Empty);
                    }
                });
            });
        // Decremented without waiting for the server call and whatever the item's read state; the
        // setter has already published once and a second event is sent below.
        NotReadedNotificationsCount -= 1;
        _eventAggregator
            .GetEvent<NotificationsChangedEventPubSub>()
            .Publish(new NotificationsChangedEvent(NotReadedNotificationsCount));
        return Task.CompletedTask;
    }

    private async Task SetNotificationReaded(AppNotificationModel notification)
    {
        notification.SetReaded();
        NotReadedNotificationsCount -= 1;
    }

    private Task OpenNotificationPopup(AppNotificationModel item)
    {
        return item.ShowPopup(true);
    }

    private void NotificationsLoaderExecute()
    {
        NotificationsLoader.LoadAction = async () =>
        {
            ApiResultNew<IEnumerable<AppNotificationModel>> notifications = new();
            var loadedNotifications = await PrisaviaSettings.Instances.AkavacheService.GetAllOfType<AppNotificationModel>();
            // Newest first; Result is always set and the data is read only from the cache.
            var loadedOnlyOnCache = loadedNotifications.OrderByDescending(x => x.UpdatedDateTime).ToList();
            notifications.Result = loadedOnlyOnCache;
            var notReadedNotificationsCount = loadedOnlyOnCache
                .Where(x => !x.IsReaded)
                .Count();
            NotReadedNotificationsCount = notReadedNotificationsCount;
            return notifications;
        };

        NotificationsLoader.OnFinishLoad = (l) =>
        {
            // A load that failed or returned no data leaves the screen untouched.
            if (l.Data is null || !l.Data.Success)
            {
                return;
            }

            var loadedOnScreenNotifications = Notifications;
            var cachedAppNotifications = l.Data.Result!;
            // The sets are compared with Except, so matching depends on how AppNotificationModel
            // defines equality; both are deferred and evaluated on the main thread.
            var newNotificationsFromCache = cachedAppNotifications.Except(loadedOnScreenNotifications);
            var itemsOnlyOnScreen = loadedOnScreenNotifications.Except(cachedAppNotifications);

            AppUtils.RunOnMainThreadIfNeeded(() =>
            {
                // While a requested notification is still pending, refreshing is stopped only once
                // that notification is found.
                if (NotificationId == 0)
                {
                    IsRefreshing = false;
                }

                // Remove item for refresh
                if (itemsOnlyOnScreen.Any())
                {
                    // Anything no longer in the cache is dropped first, with one Reset
                    // notification.
                    loadedOnScreenNotifications.RemoveRange(itemsOnlyOnScreen.ToList(), NotifyCollectionChangedAction.Reset);
                }

                int idx = 0;
                // Insert new item from cache or push to last position
                if (newNotificationsFromCache.Any())
                {
                    var items = newNotificationsFromCache.ToList();
                    if (loadedOnScreenNotifications.Any())
                    {
                        foreach (var item in items)
                        {
                            // New cached items are inserted at the top in their newest-first
                            // order: two new items end up at 0 and 1 ahead of the existing ones.
                            loadedOnScreenNotifications.Insert(idx, item);
                            idx++;
                        }
                    }
                    else
                    {
                        loadedOnScreenNotifications.AddRange(items, NotifyCollectionChangedAction.Add);
                    }
                }

                if (l.Data.Result!.Any())
                {
                    l.SetState(LayoutState.Success);
                    // The scroll request is used once; NotificationId is cleared after the item is
                    // found, and if it is not found the request stays for later loads.
                    if (NotificationId <= 0)
                    {
                        return;
                    }
                    var currentNotification = Notifications.FirstOrDefault(x => x.Id == NotificationId);
                    if (currentNotification is null)
                    {
                        return;
                    }

                    IsRefreshing = false;
                    NotificationId = 0;
                    ItemToScrollTo = currentNotification;
                }
                else
                {
                    l.SetState(LayoutState.Empty);
                }
            });
        };

        ExecuteOnPropertyChanged(nameof(IsRefreshing), () =>
        {
            // Only the change to true starts a load; setting it to false after loading does not
            // run the loader again.
            if (IsRefreshing)
            {
                NotificationsLoader.Load();
            }
        });

        this.ExecuteOnPubSubEvent<NotificationsProcessedEvent>(() =>
        {
            if (!IsExiting)
            {
                NotificationsLoader.Load();
            }
        });
    }
}
