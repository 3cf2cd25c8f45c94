/*
 * Keeps a live, name-ordered list of users from the Cloud Firestore users collection. The
 * constructor starts GetFirestoreUsers, which attaches two listeners to one query. Added documents
 * are wrapped in UserFirestoreViewModel and inserted into Users at the index Firestore reports,
 * and modified documents refresh the entry with the same UserId. Both subscriptions go into
 * _disposables, which Destroy disposes to stop listening.
 */
using VELROREL.FirestoreViewModels;
using VELROREL.Model;
using Plugin.CloudFirestore;
using Plugin.CloudFirestore.Extensions;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Reactive.Bindings.Notifiers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace VELROREL.ViewModels
{
    public class UserListPageViewModel : ViewModelBase
    {
        private ObservableCollection<User> _users;
        public ObservableCollection<User> Users1
        {

            get => _users;
            set
            {
                this._users = value;
                OnPropertyChanged("Users1");
            }

        }
        public ReactiveCollection<UserFirestoreViewModel> Users { get; } = new ReactiveCollection<UserFirestoreViewModel>();
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        
        public UserListPageViewModel(INavigationService navigation)
           : base(navigation)
        {
            Title = "User List";
            // The task is not awaited, so the constructor returns while the listeners are attached
            // on a background thread.
            GetFirestoreUsers();


        }

        private async Task GetFirestoreUsers()
        {
            try
            {
               await Task.Run(() =>
                {
                    var query = CrossCloudFirestore.Current
                                .Instance
                                .GetCollection(User.CollectionPath).OrderBy("Name", false);
                    query.ObserveAdded()
                   .Select(change => (User: change.Document.ToObject<User>(), change.NewIndex))
                   .Select(t => (entry: new UserFirestoreViewModel(t.User), t.NewIndex))
                   .Subscribe(t => Users.InsertOnScheduler(t.NewIndex, t.entry))
                   .AddTo(_disposables);

                    query.ObserveModified()
                   .Select(change => change.Document.ToObject<User>())
                   .Select(user => (user, entry: Users.FirstOrDefault(x => x.UserId == user.UserId)))
                   .Where(t => t.entry != null)
                   .Subscribe(t => t.entry.Update(t.user.Name, t.user.ProfilePicture, t.user.MobileNo))
                   .AddTo(_disposables);
                   
                   

                });
            }
            catch(Exception)
            {
                // An exception while attaching the listeners is swallowed here, with no message to
                // the user.
                return;
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            _disposables.Dispose();
        }
    }
}
