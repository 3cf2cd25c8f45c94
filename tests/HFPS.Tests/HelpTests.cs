/*
 * Tests the help chat. Messages are ordered by CreatedAt, and the send image posts the typed text
 * while empty or blank input adds nothing. An edit made directly to the shared firestore.json in
 * the data folder shows up on the open screen.
 */
using Newtonsoft.Json.Linq;
using VELROREL.Model;
using Xunit;

public class HelpTests
{
    [Fact]
    public void MessagesShowInTimeOrderAndTheSendImageSendsTheTypedOne()
    {
        var phone = new Phone(new HFPSdb.User { UserId = "z1", Name = "Zoya", Role = "User" });
        Server.Add(Message.CollectionPath, new Message { SenderId = "m1", SenderName = "Mira", Text = "second", CreatedAt = DateTime.Now.AddMinutes(-1) });
        Server.Add(Message.CollectionPath, new Message { SenderId = "z1", Text = "first", CreatedAt = DateTime.Now.AddMinutes(-2) });
        phone.Start().Do("tap Help Page").WaitFor("second");
        // The current user's own message shows without a name, and Mira's shows hers.
        Assert.Contains("-\n  first\n-\n  Mira\n  second\n", phone.Text);

        phone.Do("type 1 hello", "tap send.png").WaitFor("  hello\n(1)");
        // One send with an empty field and one with only spaces add nothing, so the count stays at
        // 3.
        phone.Do("tap send.png", "type 1   ", "tap send.png");
        Assert.Equal(3, Server.All<Message>(Message.CollectionPath).Count);

        // Another host writes to the same data folder.
        var file = Server.FileOf("firestore.json");
        var data = JObject.Parse(File.ReadAllText(file));
        // CreatedAt is written in round-trip "o" format under the new document key "other-host".
        data["helpMessages"]["other-host"] = new JObject { ["SenderId"] = "m1", ["SenderName"] = "Mira", ["Text"] = "from afar", ["CreatedAt"] = DateTime.UtcNow.ToString("o") };
        File.WriteAllText(file, data.ToString());
        phone.WaitFor("  hello\n-\n  Mira\n  from afar\n");
    }
}
