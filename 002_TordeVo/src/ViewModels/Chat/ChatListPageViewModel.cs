/*
 * Shows the chat conversations held by the app's chat manager as a list and opens a conversation
 * page when one is tapped. A DataLoader built in the constructor copies the non-support
 * conversations into a new collection. Its finish handler merges that result into the bound
 * Conversations collection instead of replacing it. Loading runs when the page is initialized and
 * again on each ChatPendingMessagesChanged event. The tap command can run only after a load has
 * produced at least one conversation.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TordeVo.Extensions;
using TordeVo.Services;
using TordeVo.Services.ApiConnection;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TordeVo.ViewModels.Chat;

public partial class ChatListPageViewModel : ViewModelBase
{
    [ObservableProperty]
    AppObservableCollection<ChatConversation> _conversations;
    [ObservableProperty]
    DataLoader<AppObservableCollection<ChatConversation>> _conversationsDataLoader;

    public IAsyncRelayCommand<ChatConversation> ConversationTappedCommand { get; private set; }

    public ChatListPageViewModel(INavigationService navigationService)
        : base(navigationService)
    {
        // Created before the loader so the finish handler always has a collection to merge into.
        Conversations = new AppObservableCollection<ChatConversation>();
        ConversationsDataLoaderExecute();

        // The predicate ignores its argument and reads CanExecute, which the finish handler sets
        // once data arrives.
        ConversationTappedCommand = new AsyncRelayCommand<ChatConversation>(ConversationTapped, x => CanExecute);
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        ConversationsDataLoader.Load();
    }

    async Task ConversationTapped(ChatConversation obj)
    {
        // The tapped conversation goes to the target page under the "conversation" key.
        await NavigationService.NavigateExAsync("ConvocationChatPage", ("conversation", obj));
    }

    void ConversationsDataLoaderExecute()
    {
        ConversationsDataLoader = new DataLoader<AppObservableCollection<ChatConversation>>(autoSetSuccess: true)
        {
            LoadAction = () =>
            {
                // A null source yields null data, which the finish handler turns into the Empty
                // state.
                if (AppConfig.PrisaviaSettings.Instances.ChatManagerInstance.Conversations == null)
                {
                    return Task.FromResult<AppObservableCollection<ChatConversation>>(null);
                }

                // Support conversations are left out. Those with pending messages come first,
                // because true sorts above false when descending, and then earlier convocation
                // start times.
                return Task.FromResult(new AppObservableCollection<ChatConversation>(AppConfig.PrisaviaSettings.Instances.ChatManagerInstance.Conversations
                    .Where(x => !x.IsSupportConversation)
                    .OrderByDescending(x => x.HasPendingMessages)
                    .ThenBy(x => x.Convocation.ConvocationStartDateTime)));
            },
            OnFinishLoad = (dl) =>
            {
                try
                {
                    if(dl.Data != null)
                    {
                        if (dl.Data.Any())
                        {
                            // The merge keeps existing item instances, and looping over a ToList
                            // copy lets items be removed mid-loop. For example, if A and B are
                            // shown and B and C are loaded, A is removed, B is refreshed via
                            // Changed, and C is appended, giving B and C.
                            foreach (var item in Conversations.ToList())
                            {
                                if (!dl.Data.Any(x => x.ChatChannelId == item.ChatChannelId))
                                {
                                    Conversations.Remove(item);
                                }
                                else
                                {
                                    item.Changed();
                                }
                            }

                            foreach (var item in dl.Data)
                            {
                                var alreadyPresent = Conversations.FirstOrDefault(x => x.ChatChannelId == item.ChatChannelId);
                                if(alreadyPresent == null)
                                {
                                    Conversations.Add(item);
                                }
                                else
                                {
                                    alreadyPresent.Changed();
                                }
                            }

                            CanExecute = true;
                        }
                        else
                        {
                            dl.SetState(CommunityToolkit.Maui.Converters.LayoutState.Empty);
                        }
                    }
                    else
                    {
                        dl.SetState(CommunityToolkit.Maui.Converters.LayoutState.Empty);
                    }
                }
                catch (Exception ex)
                {
                    // Merge failures are reported and swallowed, so the list keeps whatever state
                    // it had reached.
                    Services.AnalyticsService.Instance.TrackException(ex);
                }
            }
        };

        // Each pending-message change reloads and re-merges the list.
        ExecuteOnPubSubEvent<ChatPendingMessagesChanged, int>(pm =>
        {
            ConversationsDataLoader.Load();
        });
    }
}
