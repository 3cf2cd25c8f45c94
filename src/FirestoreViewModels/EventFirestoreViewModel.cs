/*
 * Wraps one EventModel for data binding. The text fields become ReactivePropertySlim values that
 * notify bound views when set, while EventId and Date stay plain properties. The constructor
 * copies a model once, and Update overwrites the same fields in place, so a list entry refreshes
 * without being replaced.
 */
using VELROREL.Model;
using Prism.Mvvm;
using Reactive.Bindings;
using System;

namespace VELROREL.FirestoreViewModels
{
    public class EventFirestoreViewModel : BindableBase
    {
        public string EventId { get; set; }
        public ReactivePropertySlim<string> Title { get; set; } = new ReactivePropertySlim<string>();
        public ReactivePropertySlim<string> Venue { get; set; } = new ReactivePropertySlim<string>();
        public ReactivePropertySlim<string> Duration { get; set; } = new ReactivePropertySlim<string>();
        public ReactivePropertySlim<string> Description { get; set; } = new ReactivePropertySlim<string>();
        /// <summary>
        /// A plain auto-property, so assigning Date, here or in Update, raises no change
        /// notification.
        /// </summary>
        public DateTime Date { get; set; }
        public ReactivePropertySlim<string> Image { get; set; } = new ReactivePropertySlim<string>();
        public ReactivePropertySlim<string> ImageUrl { get; set; } = new ReactivePropertySlim<string>();
        public EventFirestoreViewModel(EventModel eventModel)
        {
            EventId = eventModel.EventId; 
            Title.Value= eventModel.Title;
            Venue.Value= eventModel.Venue;
            Description.Value= eventModel.Description;
            Date = eventModel.Date;
            Duration.Value= eventModel.Duration;
            Image.Value= eventModel.Image;
            ImageUrl.Value= eventModel.ImageUrl;
        }
        /// <summary>
        /// EventId is not a parameter, so the entry keeps its identity while its content changes.
        /// </summary>
        public void Update(string title, string venue, string description, DateTime date , string duration, string image, string imageUrl)
        {
            Title.Value = title;
            Venue.Value = venue;
            Description.Value = description;
            Date = date;
            Duration.Value = duration;
            Image.Value = image;
            ImageUrl.Value = imageUrl;

        }



    }
}
