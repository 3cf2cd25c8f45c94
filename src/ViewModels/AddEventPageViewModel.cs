/*
 * Gathers the fields of a new event from a form, uploads a chosen photo to storage and saves the
 * event as a document in the Firestore events collection. The photo command keeps the picked
 * MediaFile in a private field, and the add command reads that field later. A photo must therefore
 * be picked before adding; if none was picked, an alert is shown and nothing is uploaded or saved.
 * The date and times start at the current moment with a thirty-minute span. After a successful
 * save, the text and time fields are reset.
 */
using VELROREL.Helpers;
using VELROREL.Model;
using VELROREL.Views;
using Plugin.CloudFirestore;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using System;
using System.IO;
using System.Windows.Input;
using Xamarin.Forms;

namespace VELROREL.ViewModels
{
    public class AddEventPageViewModel : ViewModelBase
    {
        private string _title;
        private string _venue;
        private string _description;
        private DateTime _date;
        private TimeSpan _durationFrom;
        private TimeSpan _durationTo;
        private string _eventPic;
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }
        public string Venue
        {
            get { return _venue; }
            set { SetProperty(ref _venue, value); }
        }
        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }
        public DateTime Date
        {
            get { return _date; }
            set { SetProperty(ref _date, value); }
        }
        public TimeSpan DurationFrom
        {
            get { return _durationFrom; }
            set { SetProperty(ref _durationFrom, value); }
        }
        public TimeSpan DurationTo
        {
            get { return _durationTo; }
            set { SetProperty(ref _durationTo, value); }
        }
        public string EventPic
        {
            get { return _eventPic; }
            set { SetProperty(ref _eventPic, value); }
        }
        private FirebaseStorageHelper firebaseStorageHelper = new FirebaseStorageHelper();
        /// <summary>
        /// Only the time of day is kept for the two times. At 14:10 this gives From 14:10 and To
        /// 14:40. At 23:50, To wraps to 00:20, which is earlier than From.
        /// </summary>
        public AddEventPageViewModel(INavigationService navigation) : base(navigation)
        {
            Date = DateTime.Now;
            DurationFrom = DateTime.Now.TimeOfDay;
            DurationTo = DateTime.Now.AddMinutes(30).TimeOfDay;
        }
        public ICommand AddEventCommand => new Command(async () =>
        {

            string fileUrl;
            EventModel eventModel;
            // file is set only by SelectEventPic, so this check stops the upload until a picture
            // has been picked.
            if (file == null)
            {
                await PopupNavigation.Instance.PushAsync(new AlertPopup("W", "Select a picture for the event."));
                return;
            }
            var guid = Guid.NewGuid();
            // The stored name is a new GUID plus the picked file's extension, such as ".jpg". Each
            // upload therefore gets a distinct name, whatever the original file was called.
            string image = guid.ToString() + Path.GetExtension(file.Path);
            // The stream is disposed once the upload finishes. The returned URL is saved with the
            // event as ImageUrl.
            using (var stream = file.GetStream())
                fileUrl = await firebaseStorageHelper.UploadFile(stream, image);
            // Date joins the calendar day of Date with the start time. Duration is display text in
            // 12-hour form, for example "02:10 PM - 02:40 PM".
            eventModel = new EventModel()
            {
                Title = Title,
                Venue = Venue,
                Description = Description,
                Date = Date.Date + DurationFrom,
                Duration = DateTime.Today.Add(DurationFrom).ToString("hh:mm tt") + " - " + DateTime.Today.Add(DurationTo).ToString("hh:mm tt"),
                Image = image,
                ImageUrl = fileUrl
            };
            var collectionPath = CrossCloudFirestore.Current.Instance.GetCollection(EventModel.CollectionPath);
            // The save result arrives in this callback. The form is cleared only when there is no
            // error; otherwise the error text is shown in a popup.
            collectionPath.AddDocument(eventModel, (error) =>
            {
                if (error == null)
                {
                    PopupNavigation.Instance.PushAsync(new AlertPopup("S", "Event created successfully."));
                    ClearPage();
                }
                else
                    PopupNavigation.Instance.PushAsync(new AlertPopup("E", error.Message));
            });
        });
        public ICommand SelectEventPic =>
            new Command(
                    async () =>
                    {
                        // The media plugin is initialized each time before picking.
                        await CrossMedia.Current.Initialize();
                        try
                        {
                            file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                            {
                                PhotoSize = PhotoSize.Medium
                            });
                            // A null result means the picker returned no photo, so the previous
                            // selection stays as it was.
                            if (file == null)
                                return;
                            // EventPic holds only the file name, for display. The full path stays
                            // in file.
                            EventPic = Path.GetFileName(file.Path);

                        }
                        catch (Exception ex)
                        {
                            await PopupNavigation.Instance.PushAsync(new AlertPopup("E", ex.Message));
                        }
                    }
                );

        /// <summary>
        /// Resets the text fields and the date and times. It does not touch file or EventPic.
        /// </summary>
        private void ClearPage()
        {

            Title = "";
            Venue = "";
            Description = "";
            Date = DateTime.Now;
            DurationFrom = DateTime.Now.TimeOfDay;
            DurationTo = DateTime.Now.AddMinutes(30).TimeOfDay;
        }

        /// <summary>
        /// Written by SelectEventPic and read by AddEventCommand.
        /// </summary>
        MediaFile file;
    }
}
