/*
 * Chooses a display template for each chat item by the message's direction, with the two templates
 * set from outside on the selector.
 */
using TordeVo.Controls;
using TordeVo.Services;

namespace TordeVo.Views.Convocation;

public partial class ConvocationChatPage : AppContentPage
{
}

public class ChatMessageTemplateSelector : DataTemplateSelector
{
    public DataTemplate SentDataTemplate { get; set; }
    public DataTemplate ReceivedDataTemplate { get; set; }

    protected override DataTemplate? OnSelectTemplate(object item, BindableObject container)
    {
        // Items that are not a ChatMessage get a null template.
        if (item is not ChatMessage chatMessage)
            return null;

        // Any direction other than the two handled values throws instead of falling back to a
        // template.
        return chatMessage.Direction switch
        {
            ChatDirection.Sended => SentDataTemplate,
            ChatDirection.Received => ReceivedDataTemplate,
            _ => throw new ArgumentOutOfRangeException()
        };
    }
}
