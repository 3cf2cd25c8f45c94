/*
 * Uploads, locates and deletes files in Firebase Storage, all under the fixed "HFPS" folder and
 * keyed by file name, so the same name links the three calls. UploadFile returns the string
 * PutAsync yields, GetFile returns a download URL, and DeleteFile removes the object.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Firebase.Storage;
using Xamarin.Forms;

namespace VELROREL.Helpers
{
    public class FirebaseStorageHelper
    {
       readonly FirebaseStorage firebaseStorage = new FirebaseStorage("your-project-id.appspot.com");
       
        public async Task<string> UploadFile(Stream fileStream, string fileName)
        {
            return  await firebaseStorage
                .Child("HFPS")
                .Child(fileName)
                .PutAsync(fileStream);
        }

        public async Task<string> GetFile(string fileName)
        {
            return await firebaseStorage
                .Child("HFPS")
                .Child(fileName)
                .GetDownloadUrlAsync();
        }

        public async Task DeleteFile(string fileName)
        {
            
                await firebaseStorage
            .Child("HFPS")
            .Child(fileName)
            .DeleteAsync();
            

        }

    }
}
