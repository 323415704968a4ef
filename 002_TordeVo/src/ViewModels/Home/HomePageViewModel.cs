/*
 * Drives the home screen from one dashboard request. DashboardLoader fetches pending items on each
 * arrival, on pull-to-refresh and after a convocation is answered. ShowPendingItems then builds
 * contractor and goalkeeper cards, ends the refresh, schedules reminders for accepted goalkeeper
 * cards and merges notifications into the local cache. The unread count arrives through
 * NotificationsChangedEvent, and NotificationsProcessedEvent is published after processing.
 * Sponsors load on each new navigation. Card commands check the card's status in CanExecute before
 * they accept, reject, rate or open a chat.
 */
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using LocalizationResourceManager.Maui;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Extensions;
using TordeVo.Factories;
using TordeVo.Models;
using TordeVo.Models.GeneralApiModels;
using TordeVo.PrismUtils;
using TordeVo.Services;
using TordeVo.Services.ApiConnection;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Services.Interfaces;

namespace TordeVo.ViewModels.Home;

/// <summary>
/// The home: the user's pending convocations as cards (those he sent as contractor cards, those
/// offered to him as goalkeeper cards), the notifications that come with them, the sponsors and the
/// goalkeeper's availability. The other screens open from here by name (NavigateToCommand).
/// </summary>
public partial class HomePageViewModel : ViewModelBase
{
    private readonly IApiServices _apiServices;
    private readonly IReminderNotificationService _reminderNotificationService;
    private readonly ILocalizationResourceManager _loc;

    [ObservableProperty]
    UserModel? _currentUser;
    [ObservableProperty]
    bool _isRefreshing;
    [ObservableProperty]
    bool _isAvailable;
    [ObservableProperty]
    int _notificationsCount;
    [ObservableProperty]
    List<Sponsor>? _sponsors;

    /// <summary>
    /// Read from the settings on each access, not kept in this view model.
    /// </summary>
    public bool IsGoalkeeper => PrisaviaSettings.IsGoalkeeper;
    public AppObservableCollection<ConvocationCard> Convocations { get; } = new();
    public DataLoader<ApiResultNew<DashboardPendingItemsModel>> DashboardLoader { get; } = new(false);

    public HomePageViewModel(INavigationService navigationService, IApiServices apiServices,
                             IReminderNotificationService reminderNotificationService, ILocalizationResourceManager loc) : base(navigationService)
    {
        _apiServices = apiServices;
        _reminderNotificationService = reminderNotificationService;
        _loc = loc;
        CurrentUser = PrisaviaSettings.User.Current;
        // The starting state comes from the cached user, not the backend. With no user or no
        // goalkeeper record, the null chain compares unequal and IsAvailable starts false.
        IsAvailable = CurrentUser?.Goalkeeper?.Availability == ApiEnums.GoalkeeperModelAvailability.Available;

        DashboardLoader.LoadAction = () => _apiServices.GetPendingItemsAsync();
        DashboardLoader.OnFinishLoad = ShowPendingItems;
        // Setting IsRefreshing to true, by the pull gesture, starts a load. Setting it back to
        // false, which ShowPendingItems does, starts nothing, so the reset cannot trigger another
        // load.
        ExecuteOnPropertyChanged(nameof(IsRefreshing), () =>
        {
            if (IsRefreshing)
                DashboardLoader.Load();
        });
        // Keeps the badge in step with count changes published elsewhere in the app.
        this.ExecuteOnPubSubEvent<NotificationsChangedEventPubSub, NotificationsChangedEvent>(e => NotificationsCount = e.Count);
        ListenToPropertyChanges = true;
    }

    /// <summary>
    /// Loads on every arrival, so the cards are fresh when the user comes back from a convocation.
    /// </summary>
    public override void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);
        DashboardLoader.Load();
        // Sponsors load only on a new navigation, not on a return, so coming back keeps the list
        // already shown. The task is discarded, and LoadSponsors catches its own errors.
        if (parameters.GetNavigationMode() == NavigationMode.New)
            _ = LoadSponsors();
    }

    private async void ShowPendingItems(DataLoader<ApiResultNew<DashboardPendingItemsModel>> loader)
    {
        if (loader.Data is not { Success: true } data)
        {
            // A thrown call has already set the error state; a failed answer sets it here.
            if (loader.Data is { } failed)
            {
                loader.Error = failed.Message;
                loader.SetState(LayoutState.Error);
            }
            // Cleared on failure too, so the pull indicator stops.
            IsRefreshing = false;
            return;
        }

        // Contractor cards come first, then goalkeeper cards; the cast lifts the first sequence to
        // the base type so Concat accepts the second. Example: 2 sent and 1 offered convocation
        // give 3 cards, the offered one last.
        var cards = (data.Result.MyConvocations ?? []).Select(c => (ConvocationCard)new ContratanteConvocationCard(c))
            .Concat((data.Result.Convocations ?? []).Select(c => new GoalkeeperConvocationCard(c)))
            .ToList();
        // The collection and the layout state are changed on the main thread, since this callback
        // may run on another thread.
        AppUtils.RunOnMainThreadIfNeeded(() =>
        {
            Convocations.ReplaceRange(cards);
            loader.SetState(cards.Count > 0 ? LayoutState.Success : LayoutState.Empty);
            IsRefreshing = false;
        });

        // Reminders and notifications run after the cards are shown. An exception here is only
        // tracked, so it does not turn the loaded dashboard into an error state.
        try
        {
            // Only accepted goalkeeper cards get reminders, and the service is called for them on
            // every load and refresh.
            foreach (var card in cards.OfType<GoalkeeperConvocationCard>().Where(x => x.Status == GoalkeeperConvocationCardStatus.Accepted))
                await _reminderNotificationService.ScheduleReminderNotification(card);
            await ProcessNotifications(data.Result.Notifications);
        }
        catch (Exception ex)
        {
            AnalyticsService.Instance.TrackException(ex);
        }
    }

    /// <summary>
    /// Stores the notifications received (keeping what the user already did with them), counts the
    /// unread ones, tells the notifications page, then shows those meant as popups.
    /// </summary>
    private async Task ProcessNotifications(IEnumerable<NotificationModel>? notifications)
    {
        var cache = PrisaviaSettings.Instances.AkavacheService;
        var received = (notifications ?? []).Select(x => new AppNotificationModel(x)).ToList();
        foreach (var notification in received)
        {
            // A notification already cached keeps its read and popup-shown flags, so the fresh
            // copy from the server carries over what the user already did.
            if (await cache.GetItemOrDefault<AppNotificationModel>(notification.GetCacheKey()) is { } stored)
                (notification.IsReaded, notification.HasShownPopup) = (stored.IsReaded, stored.HasShownPopup);
        }
        // Writes the merged copies back under the same keys, replacing the stored ones.
        await cache.AddOrUpdateItems(received, x => x.GetCacheKey(), x => null);
        // Counted over every cached notification, not only this fetch, so older unread ones still
        // count. Example: 2 cached unread plus 1 new unread with a new key give 3.
        NotificationsCount = (await cache.GetAllOfType<AppNotificationModel>()).Count(x => !x.IsReaded);
        AppUtils.PublishEvent<NotificationsProcessedEvent>();

        // Popups are shown one after another; when one reports it cannot continue, the rest are
        // skipped this time.
        foreach (var notification in received.Where(x => x.ShouldShowAsPopup()))
        {
            var (_, canContinue) = await notification.ShowPopup();
            if (!canContinue)
                break;
        }
    }

    private async Task LoadSponsors()
    {
        try
        {
            // A new client per call, disposed when the method ends.
            using var http = HttpClientFactory.New();
            // Fetched with a cache key; entries whose ShouldDisplay is false are dropped, and a
            // null result or item list leaves Sponsors null.
            var sponsors = await http.GetJsonWithCacheAs<SponsorsDataModel>("/public/app/json/sponsors.json", AppCache.Keys.Sponsors);
            Sponsors = sponsors.Result?.Items?.Where(x => x.ShouldDisplay).ToList();
        }
        catch (Exception ex)
        {
            AnalyticsService.Instance.TrackException(ex);
        }
    }

    [RelayCommand]
    private async Task ToggleAvailability()
    {
        // Asks the backend for the opposite of the current state. The local flag flips only after
        // the backend agrees, so a failure leaves the switch as it was.
        var status = IsAvailable ? ApiEnums.Status3.Unavailable : ApiEnums.Status3.Available;
        var result = await _apiServices.UpdateAvailabilityAsync(status);
        if (!result.Success)
        {
            await AppDialogService.ShowToastError(result.Message);
            return;
        }

        IsAvailable = !IsAvailable;
        // Mirrors the change into the current user's goalkeeper record, which is where the
        // constructor reads the starting availability.
        CurrentUser.Goalkeeper.Availability = IsAvailable ? ApiEnums.GoalkeeperModelAvailability.Available : ApiEnums.GoalkeeperModelAvailability.Unavailable;
    }

    [RelayCommand(CanExecute = nameof(IsWaitingResponse))]
    private Task AcceptConvocation(GoalkeeperConvocationCard card) => AnswerConvocation(card, true);

    [RelayCommand(CanExecute = nameof(IsWaitingResponse))]
    private Task RejectConvocation(GoalkeeperConvocationCard card) => AnswerConvocation(card, false);

    /// <summary>
    /// CanExecute for both answers: only a card waiting for a response, general or specific, can be
    /// accepted or rejected; a null card gives false.
    /// </summary>
    private static bool IsWaitingResponse(GoalkeeperConvocationCard card)
        => card?.Status is GoalkeeperConvocationCardStatus.WaitingResponse or GoalkeeperConvocationCardStatus.WaitingResponseSpecific;

    private async Task AnswerConvocation(GoalkeeperConvocationCard card, bool accept)
    {
        // The dashboard reloads only when the backend took the answer, so the card shows its new
        // status; a failure leaves the cards as they were.
        if (await AnswerConvocationAsync(_apiServices, _loc, card.Id, accept))
            DashboardLoader.Load();
    }

    /// <summary>
    /// Accepts or rejects a convocation offered to the user and tells him how it went; true when
    /// the backend took the answer.
    /// </summary>
    internal static async Task<bool> AnswerConvocationAsync(IApiServices apiServices, ILocalizationResourceManager loc, int convocationId, bool accept)
    {
        // Accept and reject are separate backend calls. The same flag picks the success text key
        // below.
        var result = accept ? await apiServices.AcceptConvocationAsync(convocationId) : await apiServices.RejectConvocationAsync(convocationId);
        if (!result.Success)
        {
            await AppDialogService.ShowToastError(result.Message);
            return false;
        }

        await AppDialogService.ShowToastSuccess(loc[accept ? "ConvocationAcceptedMessage" : "ConvocationRejectedMessage"]);
        return true;
    }

    /// <summary>
    /// The contractor rates a goalkeeper of his card.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanRateGoalkeeper))]
    private Task RateGoalkeeper(ContratanteConvocationCardGoalkeeper goalkeeper)
        => NavigationService.NavigateExAsync("ConvocationGoalkeeperRatePage", ("Goalkeeper", goalkeeper));

    /// <summary>
    /// The goalkeeper rates the contractor of his card.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanRateContratante))]
    private Task RateContratante(GoalkeeperConvocationCard card)
        => NavigationService.NavigateExAsync("ConvocationContratanteRatePage", ("Convocation", card));

    /// <summary>
    /// The chat of a card's convocation: a goalkeeper's with its contractor, a contractor's with one
    /// of its goalkeepers.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanChat))]
    private async Task OpenChat(object item)
    {
        // A contractor's goalkeeper row names the channel by its convocation and that goalkeeper.
        // Any other item is cast to a goalkeeper card and paired with the current user's id;
        // CanChat disables the command for other item types.
        var channel = item is ContratanteConvocationCardGoalkeeper goalkeeper
            ? ChatManager.GetChannelName(goalkeeper.ConvocationId, goalkeeper.Id)
            : ChatManager.GetChannelName(((GoalkeeperConvocationCard)item).Id, PrisaviaSettings.UserId);
        var chat = PrisaviaSettings.Instances.ChatManagerInstance;
        // Conversations are reloaded only when the channel is missing from the loaded list; if it
        // is still missing after the reload, nothing opens.
        if (chat.Conversations?.Any(x => x.ChatChannelId == channel) != true)
            await chat.LoadConversationsAsync();
        if (chat.Conversations?.FirstOrDefault(x => x.ChatChannelId == channel) is { } conversation)
            await NavigationService.NavigateExAsync("ConvocationChatPage", ("conversation", conversation));
    }

    /// <summary>
    /// A contractor can chat with a goalkeeper only when the row is IsPendingRandom, the goalkeeper
    /// has accepted or is still being waited for, and the parent card in Convocations allows chat.
    /// </summary>
    private bool CanChat(object item) => item switch
    {
        GoalkeeperConvocationCard card => card.CanChat(),
        ContratanteConvocationCardGoalkeeper goalkeeper => goalkeeper.IsPendingRandom
            && goalkeeper.Status is ContratanteConvocationCardGoalkeeperStatus.GoalkeeperAccepted or ContratanteConvocationCardGoalkeeperStatus.WaitingGoalkeeperResponse
            && Convocations.OfType<ContratanteConvocationCard>().Any(c => c.Id == goalkeeper.ConvocationId && c.CanChat()),
        _ => false
    };

    /// <summary>
    /// Rating is offered only in the WaitingRate status; a null row gives false.
    /// </summary>
    private static bool CanRateGoalkeeper(ContratanteConvocationCardGoalkeeper goalkeeper)
        => goalkeeper?.Status == ContratanteConvocationCardGoalkeeperStatus.WaitingRate;

    /// <summary>
    /// Same rule for the goalkeeper's card: only WaitingRate, and null gives false.
    /// </summary>
    private static bool CanRateContratante(GoalkeeperConvocationCard card)
        => card?.Status == GoalkeeperConvocationCardStatus.WaitingRate;
}
