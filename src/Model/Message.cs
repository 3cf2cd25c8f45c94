/*
 * Firestore document shape for a message in the "helpMessages" collection. [Id] maps ChatId to the
 * document ID, and CreatedAt carries a server-timestamp attribute.
 */
using Plugin.CloudFirestore.Attributes;
using System;

namespace VELROREL.Model
{
   public class Message
    {
        public static string CollectionPath = "helpMessages";
        [Id]
        public string ChatId { get; set; }
        public string  SenderId { get; set; }
        public string SenderName { get; set; }
        public string Text { get; set; }
        [ServerTimestamp(CanReplace = false)]
        public DateTime CreatedAt { get; set; }
        
    }
}
