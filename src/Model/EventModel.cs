/*
 * Firestore document shape for an event in the "events" collection. [Id] maps EventId to the
 * document ID, and Date carries the plugin's server-timestamp attribute.
 */
using Plugin.CloudFirestore.Attributes;
using System;

namespace VELROREL.Model
{
    public  class EventModel
    {
        public static string CollectionPath = "events";
        [Id]
        public string EventId { get; set; }
        public string Title { get; set; }
        public string Venue { get; set; }
        public string Duration { get; set; }
        [ServerTimestamp(CanReplace = false)]
        public DateTime Date { get; set; }
        public string Description { get; set; }
        public string Image  { get; set; }
        public string ImageUrl { get; set; }
    }
}
