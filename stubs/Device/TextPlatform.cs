// Stand-in for a Xamarin.Forms platform (a renderer and a device): the platform services, a main thread
// that runs posted work, timers, and animations that complete. The console host shows the pages as text.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Text
{
    public static class TextPlatform
    {
        static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
        static Thread _mainThread;
        static int _animating;
        static bool _initialized;

        // Makes the calling thread the main thread.
        public static void Init()
        {
            _mainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new MainContext());
            if (_initialized) return;
            _initialized = true;
            Device.PlatformServices = new Services();
            Device.Info = new Info();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        }

        public static void Post(Action action) => Queue.Add(action);

        // Runs posted work until nothing is posted for quietMilliseconds and no animation runs.
        public static void Settle(int quietMilliseconds = 300)
        {
            while (Queue.TryTake(out var action, quietMilliseconds) || _animating > 0)
            {
                try { action?.Invoke(); }
                catch (Exception e) { Console.Error.WriteLine(e); }
            }
        }

        static bool OnMainThread => Thread.CurrentThread == _mainThread;

        class MainContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Queue.Add(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (OnMainThread) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    Queue.Add(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }

        class Services : IPlatformServices
        {
            public bool IsInvokeRequired => !OnMainThread;
            /// <summary>
            /// The theme is always Light here, whatever the machine is set to.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => Post(action);
            public Ticker CreateTicker() => new FrameTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size == NamedSize.Default ? 14 : 10 + 2 * (int)size;
            public Color GetNamedColor(string name) => Color.Default;
            /// <summary>
            /// Here the URI's local path is read from disk, with no download as a phone platform
            /// would do. A web address therefore opens its path part as a file.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(File.OpenRead(uri.LocalPath));
            public IIsolatedStorageFile GetUserStoreForApplication() => new ImageCache();
            /// <summary>
            /// Opening a URI and quitting the app both do nothing here, where a phone platform
            /// would hand them to the system.
            /// </summary>
            public void OpenUriAction(Uri uri) { }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => Post(() =>
                {
                    if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else timer.Dispose();
                }), null, interval, Timeout.InfiniteTimeSpan);
            }

            public void QuitApplication() { }
            /// <summary>
            /// Here every native view measures 100 by 20, whatever its content, unlike a renderer's
            /// real measurement.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
        }

        // Sends animation frames on the main thread every 16 ms while an animation runs.
        class FrameTicker : Ticker
        {
            Timer _timer;

            protected override void EnableTimer()
            {
                Interlocked.Increment(ref _animating);
                _timer = new Timer(_ => Post(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
                Interlocked.Decrement(ref _animating);
            }
        }

        // The image cache that UriImageSource keeps, in a folder under the temporary folder.
        class ImageCache : IIsolatedStorageFile
        {
            static readonly string Root = Path.Combine(Path.GetTempPath(), "HFPS-image-cache");

            static string Full(string path) => Path.Combine(Root, path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }

        class Info : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
