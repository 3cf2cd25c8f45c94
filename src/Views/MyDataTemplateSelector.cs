/*
 * Chooses a chat bubble for each message by comparing its sender id with the signed-in user's id.
 * Both templates are made once per selector and build their cells in code. Own messages sit on the
 * right, white text on blue, with no name. Other people's messages sit on the left, black on
 * white, under the sender's name in bold.
 */
using VELROREL.FirestoreViewModels;
using Xamarin.Forms;

namespace VELROREL
{
    /// <summary>
    /// Picks the chat template: the signed-in user's own messages on the right, others' with the sender on the left.
    /// </summary>
    public class MyDataTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate _ownMessageTemplate = new DataTemplate(() => MessageCell(LayoutOptions.End, false));

        private readonly DataTemplate _otherMessageTemplate = new DataTemplate(() => MessageCell(LayoutOptions.Start, true));

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Any item that is not a MessageFirestoreViewModel makes this cast throw.
            var message = (MessageFirestoreViewModel)item;
            return message.SenderId.Value == App.UserId ? _ownMessageTemplate : _otherMessageTemplate;
        }

        private static ViewCell MessageCell(LayoutOptions side, bool showSender)
        {
            var layout = new StackLayout { HorizontalOptions = side, Margin = new Thickness(10, 5) };
            if (showSender)
            {
                var sender = new Label { FontAttributes = FontAttributes.Bold, FontSize = 12 };
                // Binding paths end in .Value because each field of the message is a reactive
                // property; the cell's binding context is the message itself.
                sender.SetBinding(Label.TextProperty, "SenderName.Value");
                layout.Children.Add(sender);
            }
            var text = new Label { TextColor = showSender ? Color.Black : Color.White, BackgroundColor = showSender ? Color.White : Color.FromHex("#546DFE"), Padding = new Thickness(10) };
            text.SetBinding(Label.TextProperty, "Text.Value");
            layout.Children.Add(text);
            return new ViewCell { View = layout };
        }
    }
}
