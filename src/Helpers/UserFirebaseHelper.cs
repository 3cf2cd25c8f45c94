/*
 * Reads and writes User records under the "Users" node of the Firebase Realtime Database. Each
 * lookup downloads the whole node with OnceAsync and filters in memory. UpdateUser and DeleteUser
 * search the raw snapshot so they keep each record's database key. AddUser posts a record and then
 * calls UpdateUser to store that key as UserId, which works only if the mobile number finds the
 * new record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Firebase.Database;
using Firebase.Database.Query;
using VELROREL.Model;

namespace VELROREL.Helpers
{
    public class UserFirebaseHelper
    {
        FirebaseClient firebase;
        public UserFirebaseHelper()
        {
            firebase = new FirebaseClient("https://your-project-id.firebaseio.com/");
        }

        public async Task<List<User>> GetAllUser()
        {

            // Only five fields are copied, so other User properties come back at their defaults.
            return (await firebase
               .Child("Users")
               .OnceAsync<User>()).Select(item => new User
               {
                   UserId = item.Object.UserId,
                   Name = item.Object.Name,
                   MobileNo = item.Object.MobileNo,
                   ProfilePicture = item.Object.ProfilePicture,
                   CreatedAt = item.Object.CreatedAt

               }).ToList();
        }
        public async Task<string> AddUser(User user)
        {
            var addedUser = await firebase
                  .Child("Users")
                  .PostAsync(new User() 
                  { 
                      UserId = user.UserId,
                      Name = user.Name,
                      MobileNo = user.MobileNo,
                      ProfilePicture= user.ProfilePicture,
                      CreatedAt= user.CreatedAt
                  } , true);
            // The caller's object is changed here so that UpdateUser writes the generated key as
            // UserId.
            user.UserId = addedUser.Key;
            await this.UpdateUser(user);
            return addedUser.Key;
        }

        public async Task<User> GetUser(string userId)
        {
            var allPersons = await GetAllUser();
            await firebase
              .Child("Users")
              .OnceAsync<User>();
            // Returns null when no record has this UserId; with duplicates, the first in snapshot
            // order wins.
            return allPersons.Where(a => a.UserId == userId).FirstOrDefault();
        }

        public async Task<User> GetUserByMobile(string mobileNo)
        {
            var allPersons = await GetAllUser();
            await firebase
              .Child("Users")
              .OnceAsync<User>();
            return allPersons.Where(a => a.MobileNo == mobileNo).FirstOrDefault();
        }

        public async Task UpdateUser(User user)
        {
            var toUpdateUser = (await firebase
               .Child("Users")
               .OnceAsync<User>()).Where(a => a.Object.MobileNo == user.MobileNo).FirstOrDefault();
            await firebase
              .Child("Users")
              .Child(toUpdateUser.Key)
              .PutAsync(new User() 
              {
                  UserId = user.UserId,
                  Name = user.Name,
                  MobileNo = user.MobileNo,
                  ProfilePicture = user.ProfilePicture,
                  CreatedAt = toUpdateUser.Object.CreatedAt
              });
        }

        public async Task DeleteUser(string userId)
        {
            var toDeleteUser = (await firebase
               .Child("Users")
               .OnceAsync<User>()).Where(a => a.Object.UserId == userId).FirstOrDefault();
            // When no record has this UserId, toDeleteUser is null and this line throws.
            await firebase.Child("Users").Child(toDeleteUser.Key).DeleteAsync();

        }
    }
}
