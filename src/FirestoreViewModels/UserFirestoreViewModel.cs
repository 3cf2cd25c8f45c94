/*
 * Wraps one User for binding in a list. Name, picture and mobile number are ReactivePropertySlim
 * values, while UserId and CreatedAt are copied once as plain properties.
 */
using System;
using Prism.Mvvm;
using VELROREL.Model;
using Reactive.Bindings;

namespace VELROREL.FirestoreViewModels
{
    public class UserFirestoreViewModel : BindableBase
    {
        public string UserId { get; set; }
        public ReactivePropertySlim<string> Name { get; set; } = new ReactivePropertySlim<string>();
        public ReactivePropertySlim<string> ProfilePicture { get; set; } = new ReactivePropertySlim<string>();
        public ReactivePropertySlim<string> MobileNo { get; set; } = new ReactivePropertySlim<string>();
        public DateTime CreatedAt { get; set; }

        public UserFirestoreViewModel(User user)
        {
            UserId = user.UserId;
            Name.Value = user.Name;
            ProfilePicture.Value = user.ProfilePicture;
            MobileNo.Value = user.MobileNo;
            CreatedAt = user.CreatedAt;
        }
        
        /// <summary>
        /// Only the three reactive fields change; UserId stays fixed, which lets callers find this
        /// entry again by UserId.
        /// </summary>
        public void Update(string name, string profilePicture, string mobileNo)
        {
            Name.Value = name;
            ProfilePicture.Value = profilePicture;
            MobileNo.Value = mobileNo;
        }

    }
}
