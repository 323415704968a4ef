/*
 * Code-behind for a convocation history page that passes incoming messages to its
 * ConvocationsHistoryViewModel, taken from BindingContext. Confirmed popup results trigger cancel
 * or rate calls, batches of socket messages update card statuses, team-form updates mark a
 * matching card, and a string message on one channel sets the selected filter. Each subscription
 * follows a page lifecycle pair: the constructor plus Loaded and Unloaded for the custom
 * Messenger, OnAppearing and OnDisappearing for the filter channel, and removal from navigation
 * for popup results. Swiping left or right refreshes the view model once the swipe animation
 * reports success.
 */
using CommunityToolkit.Mvvm.Messaging;
using TordeVo.Helpers;
using TordeVo.Models;
using TordeVo.Resources;
using TordeVo.ViewModels.Convocation;
using TordeVo.ViewModels.Gamefield;
using TordeVo.Views.Popups;

namespace TordeVo.Views.Convocation;

public partial class ConvocationsHistoryPage : Controls.AppContentPage
{
    public ConvocationsHistoryPage()
    {
        InitializeComponent();
        Loaded += AgreementsPage_Loaded;
        Unloaded += AgreementsPage_Unloaded;
        NavigatedFrom += OnNavigatedFrom;

        // Popup results are registered once here and dropped only in OnNavigatedFrom, so they
        // still arrive while the page stays in the navigation stack; an unconfirmed result does
        // nothing.
        WeakReferenceMessenger.Default.Register<PopupClosedMessage<CancelConvocationPopupModel>>(this, async (sender, m) =>
        {
            // BindingContext must already be a ConvocationsHistoryViewModel here and in every
            // handler below, or the cast throws.
            var viewModel = (ConvocationsHistoryViewModel)BindingContext;

            if (m.Value.Confirm)
            {
                await viewModel.CancelConvocationAsync();
                return;
            }
        });

        WeakReferenceMessenger.Default.Register<PopupClosedMessage<RateConvocationPopupModel>>(this, async (sender, m) =>
        {
            var viewModel = (ConvocationsHistoryViewModel)BindingContext;

            if (m.Value.Confirm)
            {
                await viewModel.RateConvocationAsync();
                return;
            }
        });

        Messenger.Default.Register<GameTeamFormViewModel, GameFieldViewModel>(this, GameFieldMessageReceived);

        Messenger.Default.Register<ConvocationsHistoryViewModel, List<SocketMessageResult>, ConvocationsHistoryPage>(this, ConvocationsHistoryMessageReceived);
    }

    private void AgreementsPage_Unloaded(object? sender, EventArgs e)
    {
        Messenger.Default.Unregister<ConvocationsHistoryViewModel, GameFieldViewModel>(this);
        Messenger.Default.Unregister<ConvocationsHistoryViewModel, List<SocketMessageResult>, ConvocationsHistoryPage>(this, ConvocationsHistoryMessageReceived);
    }

    private void AgreementsPage_Loaded(object? sender, EventArgs e)
    {
        // Re-subscribes on each load because Unloaded removes the socket-message handler.
        Messenger.Default.Register<GameTeamFormViewModel, GameFieldViewModel>(this, GameFieldMessageReceived);

        Messenger.Default.Register<ConvocationsHistoryViewModel, List<SocketMessageResult>, ConvocationsHistoryPage>(this, ConvocationsHistoryMessageReceived);
    }

    private async void ConvocationsHistoryMessageReceived(ConvocationsHistoryViewModel sender, List<SocketMessageResult> messages, ConvocationsHistoryPage r)
    {
        // An empty batch is skipped, so no status update runs.
        if (messages.Count > 0)
            await sender.UpdateConvocationCardsStatusFromSocketMessages(messages);
    }

    private void GameFieldMessageReceived(GameTeamFormViewModel sender, GameFieldViewModel message)
    {
        switch (message.MessageToSend)
        {
            case MessageToSend.UpdateTeamForm:
                {
                    // Data_MessageValue is cast to GameTeamFormViewModel; only UpdateTeamForm is
                    // handled, and any other MessageToSend value leaves the page unchanged.
                    var team = (GameTeamFormViewModel)message.Data_MessageValue;

                    // Example: a team with ConvocationId 7 updates the first item whose Id is 7;
                    // if no item matches, nothing changes.
                    var convocation = ((ConvocationsHistoryViewModel)BindingContext).Items.FirstOrDefault(x => x.Id == team.ConvocationId);
                    
                    if (convocation is not null)
                    {
                        convocation.Status = GoalkeeperConvocationCardStatus.Avaliando;
                        convocation.StatusDescription = team.ConvocationModel.CreateStatusDescription();
                    }

                    break;
                }
        }
    }

    private async void OnSwipedLeft(object sender, SwipedEventArgs e)
    {
        // Refresh runs only when StartEndAnimate returns true; the right swipe follows the same
        // path.
        if (await this.StartEndAnimate(SwipeDirection.Left))
        {
            var vm = (ConvocationsHistoryViewModel)BindingContext;

            vm.RefreshViewModelCommand.Execute(null);
        }
    }

    private async void OnSwipedRight(object sender, SwipedEventArgs e)
    {
        if (await this.StartEndAnimate(SwipeDirection.Right))
        {
            var vm = (ConvocationsHistoryViewModel) BindingContext;

            vm.RefreshViewModelCommand.Execute(null);
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Subscribed on each appearance and removed in OnDisappearing, so filter changes apply
        // only while the page is shown.
        WeakReferenceMessenger.Default.Register<ValueChangedMessage<string>>(this, _messageReceived);
    }

    private void _messageReceived(object _, ValueChangedMessage<string> message)
    {
        switch (message.Channel)
        {
            case Constants.UpdateConvocationsHistory:
                {
                    ((ConvocationsHistoryViewModel)BindingContext).SelectedFilter = message.Value;
                    break;
                }
        }
    }

    protected override void OnDisappearing()
    {
        WeakReferenceMessenger.Default.Unregister<ValueChangedMessage<string>>(this);

        base.OnDisappearing();
    }

    private void OnNavigatedFrom(object? sender, NavigatedFromEventArgs e)
    {
        // Only a Remove navigation drops the popup subscriptions made in the constructor; other
        // navigation keeps them.
        if (e.NavigationMode == NavigationMode.Remove)
        {
            WeakReferenceMessenger.Default.Unregister<PopupClosedMessage<RateConvocationPopupModel>>(this);
            WeakReferenceMessenger.Default.Unregister<PopupClosedMessage<CancelConvocationPopupModel>>(this);
        }
    }
}
