// Stand-in for Xam.Plugin.Media (the phone's gallery, a device): the newest image in the gallery folder.
// The gallery folder is the setting HFPS_GALLERY, by default the user's Pictures folder.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium, Large, Full }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path) => Path = path;

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);
    }

    public interface IMedia
    {
        Task<bool> Initialize();
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }
}

namespace Plugin.Media
{
    public class CrossMedia : IMedia
    {
        static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" };

        public static IMedia Current { get; } = new CrossMedia();

        public static string GalleryFolder =>
            Environment.GetEnvironmentVariable("HFPS_GALLERY") is string folder && folder.Length > 0
                ? folder : Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

        public Task<bool> Initialize() => Task.FromResult(true);

        // Null when the gallery holds no image, as when the user cancels the picker.
        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            var folder = new DirectoryInfo(GalleryFolder);
            var newest = folder.Exists
                ? folder.EnumerateFiles().Where(f => ImageExtensions.Contains(f.Extension.ToLowerInvariant()))
                    .OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault()
                : null;
            return Task.FromResult(newest == null ? null : new MediaFile(newest.FullName));
        }
    }
}
