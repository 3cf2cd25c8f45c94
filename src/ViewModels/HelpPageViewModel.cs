/*
 * Runs a chat screen backed by the Firestore messages collection. A query ordered by CreatedAt
 * streams each added message into Messages at its reported index. Modifications update the item
 * with the same ChatId. Sending writes a new Message document and clears the entry; the message
 * then shows up through the same listener rather than being added locally. Every change to
 * Messages scrolls the page's static chatPage to the last item.
 */
using VELROREL.FirestoreViewModels;
using VELROREL.Model;
using VELROREL.Views;
using Plugin.CloudFirestore;
using Plugin.CloudFirestore.Extensions;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace VELROREL.ViewModels
{
    public class HelpPageViewModel : ViewModelBase
    {
        public ReactiveCollection<MessageFirestoreViewModel> Messages { get; } = new ReactiveCollection<MessageFirestoreViewModel>();

        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        private string _messageText;

        public string MessageText {
            get { return _messageText; }
            set { SetProperty(ref _messageText, value); }
        }

        public HelpPageViewModel(INavigationService navigation) : base(navigation)
        {
            Title = "Help";
            InitChat();
            // This handler runs on every change to the collection and always scrolls to the item
            // at the end, which is the newest message under the ascending order below.
            Messages.CollectionChanged += (sender, e) =>
            {
                HelpPage.chatPage.ScrollToLast(Messages[Messages.Count - 1]);
            };
        }
        private void InitChat()
        {
            try
            {
                var collectionPath = CrossCloudFirestore.Current
                        .Instance
                        .GetCollection(Message.CollectionPath);
                // The false argument means ascending order, so older messages come first and new
                // ones are added at the bottom.
                var query = collectionPath.OrderBy("CreatedAt",false);
                query.ObserveAdded()
                    .Select(change => (message: change.Document.ToObject<Message>(), index: change.NewIndex))
                    .Select(t => (model: new MessageFirestoreViewModel(t.message), index: t.index))
                    .Subscribe(t => Messages.InsertOnScheduler(t.index, t.model))
                    .AddTo(_disposables);
                query.ObserveModified()
                    .Select(change => change.Document.ToObject<Message>())
                    .Select(message => (message: message, model: Messages.FirstOrDefault(x => x.ChatId.Value == message.ChatId)))
                    .Where(t => t.model != null)
                    .Subscribe(t => t.model.Update(t.message.Text, t.message.ChatId, t.message.SenderId, t.message.CreatedAt, t.message.SenderName))
                     .AddTo(_disposables);
            }
            catch (Exception)
            {
            }
        }
        public ICommand SendMessageCommand => new Command(() =>
        {
            // Blank or whitespace-only text is ignored, so no document is written.
            if (!string.IsNullOrWhiteSpace(MessageText))
            {
                var message = new Message()
                {
                    ChatId = DateTime.Now.ToString("ddMMyyyymmssff"),
                    SenderId = App.UserId,
                    Text = MessageText,
                    CreatedAt = DateTime.Now
                };
                var collectionPath = CrossCloudFirestore.Current.Instance.GetCollection(Message.CollectionPath);
                // Only failures are reported here. On success the listener above adds the message
                // to the list.
                collectionPath.AddDocument(message, (error) =>
                {
                    if (error != null)
                        PopupNavigation.Instance.PushAsync(new AlertPopup("E", error.Message));
                });
                // The entry is cleared right away, without waiting for the write to finish.
                MessageText = "";
                HelpPage.chatPage.EnableKeyboard();

            }
        });

        public override void Destroy()
        {
            base.Destroy();
            // Disposing stops the Firestore listeners created in InitChat.
            _disposables.Dispose();
        }
    }
}
