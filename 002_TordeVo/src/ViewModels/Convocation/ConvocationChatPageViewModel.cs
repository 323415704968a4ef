using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TordeVo.AppConfig;
using TordeVo.Extensions;
using TordeVo.Interfaces;
using TordeVo.Models;
using TordeVo.Models.ChatApiModels;
using TordeVo.PrismUtils;
using TordeVo.Services;
using TordeVo.Services.ApiConnection;
using TordeVo.Services.ApiConnection.Interfaces;
using Prism.Navigation;
using System.Net.Http;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using Application = Microsoft.Maui.Controls.Application;
#if IOS
using IKeyboardHelper = TordeVo.Interfaces.IKeyboardHelper;
using UIKit;
using Foundation;
using CoreGraphics;
#endif


namespace TordeVo.ViewModels.Convocation
{
    public partial class ConvocationChatPageViewModel : ViewModelBase
    {
        private readonly IApiServices _apiServices;
        [ObservableProperty] private DataLoader<ApiResultNew<ICollection<InviteMessageModel>?>> _messagesDataLoader;
        [ObservableProperty] private ApiResultNew<ICollection<InviteMessageModel>?>? _unreadMessagesResult;
        [ObservableProperty] private CancellationTokenSource? _cancellationTokenSource;
        [ObservableProperty] private ChatConversation _conversation;
        [ObservableProperty] private string? _message;
        [ObservableProperty] private CollectionView? _messagesView;
        [ObservableProperty] private bool _isShowingDrawer;
        [ObservableProperty] private bool _isGoalkeeper;
        [ObservableProperty] private bool _isAppInForeground = true;
        [ObservableProperty] private bool _isOfflineMode;
        public AppObservableCollection<ChatMessage> Messages => Conversation?.Messages;
        private string GetCacheKey() => $"ChatHistory_{Conversation.Convocation.InviteId}";
        public IAsyncRelayCommand SendMessageCommand { get; private set; }
        private List<InviteMessageModel> _notReceivedMessages = new();



        public ConvocationChatPageViewModel(INavigationService navigationService, IApiServices apiServices) : base(navigationService)
        {
            _apiServices = apiServices;
            SendMessageCommand = new AsyncRelayCommand(SendMessage);
        }

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);
            Conversation = parameters.GetValueOfType<ChatConversation>();
            IsGoalkeeper = !Conversation.Partner.IsGoalkeeper;
            PrisaviaSettings.Instances.ChatManagerInstance.LoadLocalMessages(Conversation);
            if (Application.Current != null)
            {
                var mainWindow = Application.Current.Windows.FirstOrDefault();
                if (mainWindow != null)
                {
                    mainWindow.Deactivated += OnWindowDeactivated;
                    mainWindow.Activated += OnWindowActivated;
                    IsAppInForeground = true; // Assume que começa em foreground
                }
            }
            Microsoft.Maui.Networking.Connectivity.ConnectivityChanged += OnConnectivityChanged;

            MessagesDataLoaderExecute();

        }




        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            MessagesDataLoader.Load();
            var warning = await PrisaviaSettings.Instances.AkavacheService.GetItemOrDefault<ChatWarning>(Conversation.ChatChannelId);
            if (warning != null)
            {
                return;
            }

            IsShowingDrawer = true;
            var obj = new ChatWarning(Conversation.ChatChannelId);
            await PrisaviaSettings.Instances.AkavacheService.AddIfNotExists<ChatWarning>(obj, cacheKey: obj.ChatId, expiryDate: Conversation.Convocation.ConvocationStartDateTime.AddDays(1));
        }
        private async Task SendMessage()
        {
            try
            {
                var sanitizedMessage = Message?.Trim();
                if (string.IsNullOrWhiteSpace(sanitizedMessage))
                {
                    return;
                }

                Message = "";

                var ok = await PrisaviaSettings.Instances.ChatManagerInstance.SendMessage(Conversation, sanitizedMessage);
                if (ok)
                {
                    if (MessagesDataLoader.State == LayoutState.Empty)
                    {
                        MessagesDataLoader.SetState(LayoutState.Success);
                    }
                }

                WeakReferenceMessenger.Default.Send(this, "ScrollToLastMessage");
            }
            catch (Exception e)
            {
                e.Handle();
            }
        }

        public void SetMessageReaded(ChatMessage chatMessage)
        {
            try
            {
                chatMessage.IsReaded = true;
                PrisaviaSettings.Instances.ChatManagerInstance.SetMessageReaded(chatMessage);
            }
            catch (Exception e)
            {
                AnalyticsService.Instance.TrackException(e);
            }
        }

        public async Task StartMessageStatusListener()
        {
            CancellationTokenSource = new CancellationTokenSource();

            while (!CancellationTokenSource.IsCancellationRequested)
            {
                await Task.Delay(3000);
                await CheckStatusesAsync();
            }
        }


        public async Task StopMessageStatusListener()
        {
            await CancellationTokenSource.CancelAsync();
        }


        private async Task CheckStatusesAsync()
        {
            if (Microsoft.Maui.Networking.Connectivity.NetworkAccess != NetworkAccess.Internet)
                return;

            try
            {
                var inviteId = Conversation.Convocation.InviteId;
                var unreadResult = await _apiServices.GetInviteMessagesAsync(inviteId, true, false);
                var historyResult = await _apiServices.GetInviteMessagesAsync(inviteId, true, true);
                var notReceivedResult = await _apiServices.GetInviteMessagesAsync(inviteId, false, false);

                var unread = unreadResult.Result?.ToList() ?? new List<InviteMessageModel>();
                var history = historyResult.Result?.ToList() ?? new List<InviteMessageModel>();
                var notReceived = notReceivedResult.Result?.ToList() ?? new List<InviteMessageModel>();

                if (IsAppInForeground)
                {
                    var toMark = unread.Concat(notReceived).ToList();
                    if (toMark.Count > 0)
                    {
                        var ids = toMark.Select(x => x.Id).ToArray();
                        await _apiServices.MarkMessagesAsViewedAsync(ids);
                    }
                }

                var serverCandidates = unread
                    .Concat(history)
                    .Concat(notReceived)
                    .GroupBy(x => x.Id)
                    .Select(g => g.First())
                    .OrderBy(x => x.CreatedDateTime)
                    .ToList();

                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    foreach (var localMsg in Messages.ToList())
                    {
                        if (localMsg.Id != 0)
                        {
                            var serverMsg = serverCandidates.FirstOrDefault(x => x.Id == localMsg.Id);
                            if (serverMsg != null)
                            {
                                if (localMsg.IsReceived != serverMsg.IsReceived)
                                    localMsg.IsReceived = serverMsg.IsReceived;
                                if (localMsg.IsReaded != serverMsg.IsViewed)
                                    localMsg.IsReaded = serverMsg.IsViewed;
                                if (localMsg.IsPending)
                                    localMsg.IsPending = false;
                                serverCandidates.Remove(serverMsg);
                            }
                        }
                        else
                        {
                            var serverMsg = serverCandidates.FirstOrDefault(x => IsTextMatch(localMsg.Message, x.Message));
                            if (serverMsg != null)
                            {
                                localMsg.Id = serverMsg.Id;
                                localMsg.IsReceived = true;
                                localMsg.IsPending = false;
                                localMsg.IsReaded = serverMsg.IsViewed;
                                serverCandidates.Remove(serverMsg);
                            }
                        }
                    }

                    if (serverCandidates.Count > 0)
                    {
                        if (MessagesDataLoader.State == LayoutState.Empty)
                        {
                            MessagesDataLoader.SetState(LayoutState.Success);
                        }

                        foreach (var newMsg in serverCandidates)
                        {
                            if (!Messages.Any(m => m.Id == 0 && IsTextMatch(m.Message, newMsg.Message)))
                            {
                                var msg = new ChatMessage(newMsg, Conversation, false)
                                {
                                    Index = Messages.Count,
                                    IsReaded = newMsg.IsViewed,
                                    IsReceived = true,
                                    IsPending = false
                                };
                                Messages.Add(msg);
                                WeakReferenceMessenger.Default.Send(this, "ScrollToLastMessage");
                            }
                        }
                    }
                });
            }
            catch (HttpRequestException) { }
            catch (TaskCanceledException) { }
            catch (Exception e)
            {
                AnalyticsService.Instance.TrackException(e);
            }
        }
        private bool IsTextMatch(string localText, string serverText)
        {
            if (string.IsNullOrEmpty(localText) || string.IsNullOrEmpty(serverText)) return false;
            return string.Equals(localText.Trim(), serverText.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        // Metodo para ViewModel receber a referencia da tela
        public void SetMessagesView(CollectionView messagesView)
        {
            MessagesView = messagesView;
        }


        private void OnWindowDeactivated(object sender, EventArgs e)
        {
            IsAppInForeground = false;
        }

        private void OnWindowActivated(object sender, EventArgs e)
        {
            IsAppInForeground = true;
            CheckStatusesAsync(); // Re-check statuses
        }

        public override void Destroy()
        {
            if (Application.Current != null)
            {
                var mainWindow = Application.Current.Windows.FirstOrDefault();
                if (mainWindow != null)
                {
                    mainWindow.Deactivated -= OnWindowDeactivated;
                    mainWindow.Activated -= OnWindowActivated;
                }
            }
            Microsoft.Maui.Networking.Connectivity.ConnectivityChanged -= OnConnectivityChanged;
            base.Destroy();
            Messages.Clear();
        }

        private void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            if (e.NetworkAccess == NetworkAccess.Internet)
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    IsOfflineMode = false;
                    PrisaviaSettings.Instances.ChatManagerInstance.SendPending();
                    await Task.Delay(500);
                    MessagesDataLoader.Load();
                });
                return;
            }

            IsOfflineMode = true;
        }
        #region DataloaderCaller

        private void MessagesDataLoaderExecute()
        {
            var inviteId = Conversation.Convocation.InviteId;
            var pushMsgModel = new ChatPushBodyModel();
            ExecuteOnPubSubEvent<ChatPushBodyEvent, ChatPushBodyModel>(pushMsg =>
           {
               pushMsgModel = pushMsg;
               if (pushMsgModel.InviteId == Conversation.Convocation.InviteId)
               {
                   var fullBody = pushMsgModel.Body ?? "";
                   var parts = fullBody.Split(':', 2);
                   var cleanedMessage = parts.Length == 2 ? parts[1].Trim() : fullBody;

                   if (!string.IsNullOrWhiteSpace(cleanedMessage))
                   {
                       // Verifica se já existe uma mensagem igual
                       bool alreadyExists = Messages.Any(m =>
                           IsTextMatch(m.Message, cleanedMessage));

                       if (!alreadyExists)
                       {
                           var model = new InviteMessageModel
                           {
                               Id = 0,
                               InviteId = Conversation.Convocation.InviteId,
                               Message = cleanedMessage,
                               CreatedDateTime = DateTime.Now,
                               Sender = new SenderModel
                               {
                                   Name = Conversation.Partner.Name,
                                   ImageUrl = Conversation.Partner.PictureUrl
                               }
                           };

                           var msg = new ChatMessage(model, Conversation)
                           {
                               Index = Messages.Count,
                               TempId = Guid.NewGuid().ToString(),
                               IsReceived = true,
                               IsPending = false
                           };

                           Messages.Add(msg);

                           if (MessagesDataLoader.State == LayoutState.Empty)
                           {
                               MessagesDataLoader.SetState(LayoutState.Success);
                           }

                           WeakReferenceMessenger.Default.Send(this, "ScrollToLastMessage");
                           CheckStatusesAsync();
                       }
                   }
               }
           });

            ExecuteOnPubSubEvent<IosKeyboardShowEvent, float>(async h =>
            {
                try
                {
                    var grid = View.FindByName<Grid>("MainContainer");
                    if (grid != null)
                    {

                        grid.Padding = new Thickness(0, 0, 0, h);
                        View.On<iOS>()
                            .SetUseSafeArea(false);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            });
            ExecuteOnPubSubEvent<IosKeyboardHideEvent>(async () =>
            {
                View.On<iOS>()
                    .SetUseSafeArea(true);

                var grid = View.FindByName<Grid>("MainContainer");
                if (grid != null)
                {
                    grid.Padding = new Thickness(0, 0, 0, 0);
                }
            });

            MessagesDataLoader = new DataLoader<ApiResultNew<ICollection<InviteMessageModel>?>>(true)
            {
                LoadAction = async () =>
                {
                    ApiResultNew<ICollection<InviteMessageModel>?>? result = default;

                    if (Microsoft.Maui.Networking.Connectivity.NetworkAccess != NetworkAccess.Internet)
                    {
                        var cached = await PrisaviaSettings.Instances.AkavacheService.GetItemOrDefault<List<InviteMessageModel>>(GetCacheKey());
                        if (cached is { Count: > 0 })
                        {
                            IsOfflineMode = true;
                            result = new ApiResultNew<ICollection<InviteMessageModel>?>
                            {
                                Success = true,
                                Result = cached
                            };
                            return result;
                        }

                        IsOfflineMode = true;
                        throw new Exception("Sem conexão e sem histórico local.");
                    }

                    IsOfflineMode = false;

                    UnreadMessagesResult = await _apiServices.GetInviteMessagesAsync(inviteId);
                    var unread = UnreadMessagesResult is { Success: true, Result: not null }
                        ? UnreadMessagesResult.Result.ToList()
                        : new List<InviteMessageModel>();

                    if (unread.Count > 0)
                    {
                        var ids = unread
                            .Where(x => !x.IsViewed)
                            .Select(x => x.Id)
                            .ToArray();

                        if (ids.Length > 0 && IsAppInForeground)
                        {
                            await _apiServices.MarkMessagesAsViewedAsync(ids);
                            AppUtils.PublishEvent<ChatPushBodyEvent, ChatPushBodyModel>(pushMsgModel);
                        }
#if IOS
                        if (Application.Current is App app)
                        {
                            await app.ClearBadgeCountServerAndRefresh();
                        }
#endif
                    }
                    var result1 = await _apiServices.GetInviteMessagesAsync(inviteId, true, true);
                    result = result1;
                    var notReceivedResult = await _apiServices.GetInviteMessagesAsync(inviteId, false);
                    _notReceivedMessages = notReceivedResult is { Success: true, Result: not null }
                        ? notReceivedResult.Result.ToList()
                        : new List<InviteMessageModel>();

                    if (result1 is { Success: true, Result: not null })
                    {
                        var messagesToCache = result1.Result
                            .Concat(UnreadMessagesResult?.Result ?? new List<InviteMessageModel>())
                            .ToList();
                        await PrisaviaSettings.Instances.AkavacheService.AddOrUpdateItem(messagesToCache, GetCacheKey());
                    }

                    return result;
                },
                OnFinishLoad = async (dl) =>
                {
                    try
                    {
                        var messages = dl.Data?.Result?.ToList() ?? new List<InviteMessageModel>();
                        var unreadMessages = UnreadMessagesResult?.Result?.ToList() ?? new List<InviteMessageModel>();
                        var notReceived = _notReceivedMessages ?? new List<InviteMessageModel>();
                        var all = messages
                            .Concat(unreadMessages)
                            .Concat(notReceived)
                            .Where(m => m != null)
                            .GroupBy(m => m.Id)
                            .Select(g => g.First())
                            .OrderBy(m => m.CreatedDateTime)
                            .ToList();

                        var filteredLocal = new List<ChatMessage>();
                        var localMessages = PrisaviaSettings.Instances.ChatManagerInstance.GetLocalMessages(Conversation.ChatChannelId);

                        foreach (var p in localMessages)
                        {
                            bool existsInServer = all.Any(m =>
                                (m.Id != 0 && m.Id == p.Id) ||
                                (!IsOfflineMode && IsTextMatch(m.Message, p.Message))
                            );

                            if (!existsInServer)
                                filteredLocal.Add(p);
                            else
                                PrisaviaSettings.Instances.ChatManagerInstance.RemoveLocalMessage(p);
                        }



                        await MainThread.InvokeOnMainThreadAsync(async () =>
                        {
                            if (all.Count == 0 && filteredLocal.Count == 0)
                            {
                                Messages.Clear();
                                if (dl.State != LayoutState.Error)
                                    dl.SetState(LayoutState.Empty);
                                return;
                            }

                            Messages.Clear();
                            foreach (var (v, i) in all.Select((v, i) => (v, i)))
                            {
                                var msg = new ChatMessage(v, Conversation, false)
                                {
                                    Index = i,
                                    IsReaded = v.IsViewed,
                                    IsReceived = v.IsReceived,
                                    IsPending = v != null && !v.IsReceived && !v.IsViewed
                                };
                                Messages.Add(msg);
                            }

                            var newMsgs = notReceived
                                .Where(nr => !Messages.Any(x => x.Id == nr.Id || x.Message?.Trim() == nr.Message?.Trim()))
                                .Select(nr =>
                                {
                                    return new ChatMessage(nr, Conversation, false)
                                    {
                                        Index = Messages.Count,
                                        IsPending = true,
                                        IsReceived = false,
                                        IsReaded = false
                                    };
                                });
                            foreach (var msg in newMsgs)
                                Messages.Add(msg);

                            foreach (var p in filteredLocal)
                            {
                                p.Index = Messages.Count;
                                Messages.Add(p);
                            }

                            await Task.Delay(250);
                            dl.SetState(LayoutState.Success);
                            WeakReferenceMessenger.Default.Send(this, "ScrollToLastMessage");
                        });
                    }
                    catch (Exception e)
                    {
                        AnalyticsService.Instance.TrackException(e);
                    }
                }
            };
        }





        #endregion
    }
}
