/*
 * Chat-style page that exposes its latest instance through a static property, so other code can
 * scroll its message list to a given message or focus the message entry.
 */
using System.Threading.Tasks;
using VELROREL.FirestoreViewModels;
using Xamarin.Forms;

namespace VELROREL.Views
{
    public partial class HelpPage : ContentPage
    {
        public static HelpPage chatPage { set; get;}
        public HelpPage()
        {
            InitializeComponent();
            // Each new page replaces the previous one here.
            chatPage = this;
            
        }

        public void ScrollToLast(MessageFirestoreViewModel lastMessage)
        {
            // Marshals the scroll onto the UI thread, so callers off the main thread can use it.
            Device.BeginInvokeOnMainThread(() =>
            {
                MessageList.ScrollTo(lastMessage, position: ScrollToPosition.End, animated: true);
            });

        }

        public void EnableKeyboard()
        {
            txtMessage.Focus();
        }
    }
}
