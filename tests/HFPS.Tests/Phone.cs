// Drives the app as the host does: a fresh data folder per test, the platform stand-in, new App(), the screen.
using HFPSdb;
using Rg.Plugins.Popup.Services;
using VELROREL;
using Xamarin.Forms.Platform.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Phone
{
    static Phone() => Environment.SetEnvironmentVariable("XDG_DATA_HOME", NewFolder("local"));

    public Screen Screen { get; private set; }

    public string Text { get; private set; } = "";

    public static string NewFolder(string name) => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "hfps-tests", Guid.NewGuid().ToString("N"), name)).FullName;

    // A phone on a new, empty server; the local store keeps the given user, if any.
    public Phone(HFPSdb.User stored = null, string dataFolder = null)
    {
        Environment.SetEnvironmentVariable("HFPS_DATA", dataFolder ?? NewFolder("data"));
        Environment.SetEnvironmentVariable("HFPS_GALLERY", Gallery = NewFolder("gallery"));
        TextPlatform.Init();
        while (PopupNavigation.Instance.PopupStack.Count > 0)
        {
            PopupNavigation.Instance.PopAsync();
            TextPlatform.Settle(0);
        }
        App.UserId = App.UserName = App.Role = null;
        DBManager<HFPSdb.User>.Instance.DeleteAll();
        if (stored != null)
            DBManager<HFPSdb.User>.Instance.Insert(stored);
    }

    public string Gallery { get; }

    public Phone Start()
    {
        Screen = new Screen(new App());
        return Settle();
    }

    public Phone Settle()
    {
        TextPlatform.Settle(100);
        Text = Screen.Render();
        return this;
    }

    public Phone Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            Assert.Equal("", Screen.Do(command));
            Settle();
        }
        return this;
    }

    // Waits until the screen shows the text, as a user waits for the server.
    public Phone WaitFor(string text, int seconds = 10)
    {
        for (var i = 0; i < seconds * 10 && !Text.Contains(text); i++)
            Settle();
        Assert.Contains(text, Text);
        return this;
    }
}

// The server as the app reaches it, for what another user or the admin put there.
public static class Server
{
    public static void Add(string collection, object document) =>
        Plugin.CloudFirestore.CrossCloudFirestore.Current.Instance.GetCollection(collection).AddDocument(document, error => { });

    public static List<T> All<T>(string collection) =>
        Plugin.CloudFirestore.CrossCloudFirestore.Current.Instance.GetCollection(collection).GetDocumentsAsync().Result.ToObjects<T>().ToList();

    public static string FileOf(string name) => Path.Combine(Environment.GetEnvironmentVariable("HFPS_DATA"), name);
}
