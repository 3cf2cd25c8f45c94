/*
 * Firestore document shape for a user in the "users" collection. UserId is mapped to the document
 * ID, and both DateTime fields carry server-timestamp attributes.
 */
using System;
using Plugin.CloudFirestore.Attributes;
using Plugin.CloudFirestore;

namespace VELROREL.Model
{
    public class User
    {
        public static string CollectionPath = "users";
        [Id]
        public string UserId { get; set; }
        public string Name { get; set; }
        public string ProfilePicture { get; set; }
        public string MobileNo { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// New users get the "User" role unless a caller sets another.
        /// </summary>
        public string Role { get; set; } = "User";
        public bool IsActive { get; set; }
        public string Password { get; set; }
        [ServerTimestamp(CanReplace = false)]
        public DateTime CreatedAt { get; set; }
        [ServerTimestamp(CanReplace = false)]
        public DateTime ActivedAt { get; set; }

    }
}
