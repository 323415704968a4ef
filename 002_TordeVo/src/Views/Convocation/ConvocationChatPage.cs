using TordeVo.Controls;
using TordeVo.Services;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TordeVo.Views.Convocation;

public partial class ConvocationChatPage : AppContentPage
{
    /// <summary>
    /// Builds the per-message cell. The factory runs once per realized item, so each message gets
    /// its own image and labels, stacked picture, text, then time; a message shown is marked read.
    /// </summary>
    private DataTemplate CreateMessageTemplate() =>
        new DataTemplate(() =>
        {
            var senderPicture = new Image();
            // Path goes through From, so a message with a null sender shows no picture.
            senderPicture.SetBinding(Image.SourceProperty, nameof(ChatMessage.From) + "." + nameof(ChatUser.PictureUrl));

            var messageLabel = new Label();
            messageLabel.SetBinding(Label.TextProperty, nameof(ChatMessage.Message));

            var receivedAtLabel = new Label();
            // One-way because the time is display-only text.
            receivedAtLabel.SetBinding(Label.TextProperty, nameof(ChatMessage.ReceivedAtFormatted), BindingMode.OneWay);

            var layout = new VerticalStackLayout();
            layout.BindingContextChanged += Grid_BindingContextChanged;
            layout.Children.Add(senderPicture);
            layout.Children.Add(messageLabel);
            layout.Children.Add(receivedAtLabel);
            return layout;
        });
}
