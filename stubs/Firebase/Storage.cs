// Stand-in for Firebase.Storage: files kept under <data>/storage, addressed by file:// download URLs.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase.Storage
{
    public class FirebaseStorageException : Exception
    {
        public FirebaseStorageException(string message) : base(message) { }
    }

    public class FirebaseStorage
    {
        /// <summary>
        /// The bucket is ignored; the real client uploads to and downloads from it.
        /// </summary>
        public FirebaseStorage(string bucket) { }
        public FirebaseStorageReference Child(string name) => new FirebaseStorageReference(new[] { name });
    }

    public class FirebaseStorageReference
    {
        readonly string[] path;
        internal FirebaseStorageReference(string[] path) => this.path = path;

        public FirebaseStorageReference Child(string name) => new FirebaseStorageReference(path.Concat(new[] { name }).ToArray());

        string FullPath => Path.Combine(new[] { DataFolder.Path, "storage" }.Concat(path).ToArray());

        public async Task<string> PutAsync(Stream stream)
        {
            var file = FullPath;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var f = File.Create(file)) await stream.CopyToAsync(f);
            return new Uri(file).AbsoluteUri;
        }

        public Task<string> GetDownloadUrlAsync() => Task.Run(() => new Uri(Existing()).AbsoluteUri);

        public Task DeleteAsync() => Task.Run(() => File.Delete(Existing()));

        string Existing()
        {
            var file = FullPath;
            if (!File.Exists(file)) throw new FirebaseStorageException("Object not found: " + string.Join("/", path));
            return file;
        }
    }
}
