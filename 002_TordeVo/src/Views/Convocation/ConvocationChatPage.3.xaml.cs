/*
 * Binds the page's entries, send button, drawer and goalkeeper controls to view-model properties
 * by path, resolved against the page's binding context.
 */
using TordeVo.Controls;
using Microsoft.Maui.Controls;

namespace TordeVo.Views.Convocation;

public partial class ConvocationChatPage : AppContentPage
{
    private void ApplyConvocationBindings()
    {
        dateEntry.SetBinding(InputView.TextProperty, new Binding("Conversation.Convocation.Date", BindingMode.TwoWay));
        timeEntry.SetBinding(InputView.TextProperty, new Binding("Conversation.Convocation.Time", BindingMode.TwoWay));
        durationEntry.SetBinding(InputView.TextProperty, new Binding("Conversation.Convocation.Duration", BindingMode.TwoWay));

        // Both message entries share the Message source property, so text typed in one reaches the
        // other through the view model.
        messageEntry.SetBinding(InputView.TextProperty, new Binding("Message", BindingMode.TwoWay));
        autoResizeMessageEntry.SetBinding(InputView.TextProperty, new Binding("Message", BindingMode.TwoWay));

        SendButton.SetBinding(Button.CommandProperty, new Binding("SendMessageCommand"));

        drawerLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowingDrawer", BindingMode.TwoWay));

        goalkeeperSwitch.SetBinding(Switch.IsToggledProperty, new Binding("IsGoalkeeper", BindingMode.TwoWay));
        // Reads the same IsGoalkeeper value the switch writes, so toggling the switch shows or
        // hides this layout.
        goalkeeperLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsGoalkeeper"));
    }
}
