/*
 * Wraps one Message for binding. Its text fields are held in ReactivePropertySlim values, and
 * CreatedAt is a plain property that raises no notification. It can be built from a Message or
 * left empty, and Update overwrites every field in place.
 */
using VELROREL.Model;
using Prism.Mvvm;
using Reactive.Bindings;
using System;

namespace VELROREL.FirestoreViewModels
{
    public class MessageFirestoreViewModel:BindableBase
    {
        public ReactivePropertySlim<string> ChatId { get; set; } = new ReactivePropertySlim<string>();
        public ReactivePropertySlim<string> SenderId { get; set; } = new ReactivePropertySlim<string>();
        public ReactivePropertySlim<string> Text { get; set; } = new ReactivePropertySlim<string>();
        public ReactivePropertySlim<string> SenderName { get; set; } = new ReactivePropertySlim<string>();
        public DateTime CreatedAt { get; set; }
        /// <summary>
        /// Leaves each reactive value at null and CreatedAt at DateTime's default until Update is
        /// called.
        /// </summary>
        public MessageFirestoreViewModel()
        {

        }

        public MessageFirestoreViewModel(Message message)
        {
            this.CreatedAt = message.CreatedAt;
            this.SenderId.Value = message.SenderId;
            this.Text.Value = message.Text;
            this.ChatId.Value = message.ChatId;
            this.SenderName.Value = message.SenderName;
        }
        /// <summary>
        /// Argument order differs from the field order: text comes first, then chatId.
        /// </summary>
        public void Update(string text,string chatId,  string senderId, DateTime createdAt, string senderName)
        {
            this.ChatId.Value = chatId;
            this.SenderId.Value = senderId;
            this.Text.Value = text;
            this.CreatedAt = createdAt;
            this.SenderName.Value = senderName;
        }

    }
}
