/*
 * Shows a chat message list and keeps it scrolled to the newest message. Once the list loads,
 * additions to the view model's message collection and a "ScrollToLastMessage" messenger token
 * both trigger a scroll to the last item. OnAppearing starts the view model's message status
 * listener and OnDisappearing stops it. Each message row marks an incoming unread message as read
 * when it gets its binding context.
 */
using CommunityToolkit.Mvvm.Messaging;
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using TordeVo.Controls;
using TordeVo.ViewModels.Convocation;
using TordeVo.Services;

namespace TordeVo.Views.Convocation;

public partial class ConvocationChatPage : AppContentPage
{
    ConvocationChatPageViewModel _vm;

    public ConvocationChatPage()
    {
        InitializeComponent();
        // Both templates come from the same method, so sent and received messages render with the
        // same layout.
        MessagesView.ItemTemplate = new ChatMessageTemplateSelector { SentDataTemplate = CreateMessageTemplate(), ReceivedDataTemplate = CreateMessageTemplate() };
        MessageEditor.SizeChanged += MessageEditor_SizeChanged;
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        if (BindingContext is not ConvocationChatPageViewModel vm)
            return;

        _vm = vm;
        vm.SetMessagesView(MessagesView);

        // The handler is removed before it is added, so a repeated Loaded event attaches it at
        // most once; the short delay lets the list lay out before the first scroll.
        MessagesView.Loaded += (_, _) =>
        {
            _vm.Messages.CollectionChanged -= Messages_CollectionChanged;
            _vm.Messages.CollectionChanged += Messages_CollectionChanged;
            MainThread.BeginInvokeOnMainThread(
                async () =>
                {
                    await Task.Delay(10);
                    await ScrollToLastMessageAsync();
                }
            );
        };
    }

    async void Messages_CollectionChanged(
        object sender,
        System.Collections.Specialized.NotifyCollectionChangedEventArgs e
    )
    {
        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
        {
            await ScrollToLastMessageAsync();
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // This relies on the binding context having already set _vm.
        _vm.StartMessageStatusListener().FireAndForgetSafeAsync();

        // The check stops a second registration when the page reappears, because the messenger
        // rejects a duplicate recipient and token pair.
        if (!WeakReferenceMessenger.Default.IsRegistered<ConvocationChatPageViewModel, string>(this, "ScrollToLastMessage"))
            WeakReferenceMessenger.Default.Register<ConvocationChatPageViewModel, string>(
                this,
                "ScrollToLastMessage",
                async (_, _) => await ScrollToLastMessageAsync()
            );
    }

    async Task ScrollToLastMessageAsync()
    {
        try
        {
            if (MessagesView.ItemsSource is not System.Collections.IList list || list.Count == 0)
                return;

            // The last item is read before the main-thread hop, so items added afterwards are
            // scrolled to by their own collection event.
            var lastItem = list[list.Count - 1];

            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                // Aguarda a View renderizar TODOS os bindings
                if (PrisaviaSettings.Platform.IsIos)
                    await Task.Delay(150);
                else
                    await Task.Delay(20);

                MessagesView.ScrollTo(
                    lastItem,
                    position: ScrollToPosition.End,
                    animate: false
                );
            });
        }
        catch (Exception)
        {
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        _vm.StopMessageStatusListener().FireAndForgetSafeAsync();

        _vm.Messages.CollectionChanged -= Messages_CollectionChanged;
        MessageEditor.SizeChanged -= MessageEditor_SizeChanged;
    }

    bool _firstPass = true;

    void MessageEditor_SizeChanged(object sender, EventArgs e)
    {
        if (_firstPass)
        {
            _firstPass = false;
            return;
        }
    }

    void Grid_BindingContextChanged(object sender, EventArgs e)
    {
        if ((sender as VisualElement)?.BindingContext is not ChatMessage item)
            return;

        // Only unread messages from others are reported; _vm can still be null if a row binds
        // before the page.
        if (item.From is { IsMe: false } && !item.IsReaded)
            _vm?.SetMessageReaded(item);
    }
}
