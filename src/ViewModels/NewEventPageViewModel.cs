/*
 * Shows upcoming events as a live list from a Firestore query for events dated at or after the
 * moment the list loads, in ascending date order. Added documents are inserted into Eve at the
 * index Firestore reports. Modified documents update the item with the same EventId. Subscriptions
 * live in a CompositeDisposable that Destroy disposes.
 */
using VELROREL.FirestoreViewModels;
using VELROREL.Helpers;
using VELROREL.Model;
using VELROREL.Views;
using Plugin.CloudFirestore;
using Plugin.CloudFirestore.Extensions;
using Plugin.Media;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace VELROREL.ViewModels
{
    public class NewEventPageViewModel : ViewModelBase
    {
        public ReactiveCollection<EventFirestoreViewModel> Eve { get; } = new ReactiveCollection<EventFirestoreViewModel>();
        private readonly CompositeDisposable _disposables = new CompositeDisposable();

        public NewEventPageViewModel(INavigationService navigation) : base(navigation)
        {
            Title = "Upcoming Events";
            // Not awaited, so the list fills in as the listener reports documents.
            LoadEvent();
        }
        private async Task LoadEvent()
        {
            try
            {
                await Task.Run(
                        () =>
                        {
                            var collectionPath = CrossCloudFirestore.Current
                                                                       .Instance
                                                                       .GetCollection(EventModel.CollectionPath);
                            // The cutoff is fixed when the query is built. false asks for
                            // ascending order, so the soonest event comes first.
                            var query = collectionPath.WhereGreaterThanOrEqualsTo("Date", DateTime.Now).OrderBy("Date", false);
                            query.ObserveAdded()
                                .Select(change => (eventModel: change.Document.ToObject<EventModel>(), index: change.NewIndex))
                                .Select(t => (model: new EventFirestoreViewModel(t.eventModel), index: t.index))
                                .Subscribe(t => Eve.InsertOnScheduler(t.index, t.model))
                                .AddTo(_disposables);
                            query.ObserveModified()
                                .Select(change => change.Document.ToObject<EventModel>())
                                .Select(eventModel => (eventModel: eventModel, model: Eve.FirstOrDefault(x => x.EventId == eventModel.EventId)))
                                .Where(t => t.model != null)
                                .Subscribe(t => t.model.Update(t.eventModel.Title, t.eventModel.Venue, t.eventModel.Description, t.eventModel.Date, t.eventModel.Duration, t.eventModel.Image, t.eventModel.ImageUrl))
                                 .AddTo(_disposables);
                        }
                    );
            }
            catch(Exception)
            {
            }
        }
        public ICommand AddNewEventCommand =>
        new Command(
             async () =>
            {
                // Opens the add-event form as a popup.
                await PopupNavigation.Instance.PushAsync(new AddEventPage());
            }
           );

        public override void Destroy()
        {
            base.Destroy();
            // Stops both Firestore listeners when the page is destroyed.
            _disposables.Dispose();
        }
    }
}
