/*
 * Tests the event screens against four events seeded around today. PhoneWithEvents makes the Phone
 * first, because its constructor points HFPS_DATA at a fresh folder, and only then adds the events
 * to the server. The tests check that Upcoming Events shows only future events, soonest first, and
 * that Old Events shows only past ones, latest first. They also check that a tap opens an event's
 * picture and details, how an admin adds an event, and that only an admin gets the New toolbar
 * item.
 */
using VELROREL.Model;
using Xunit;

public class EventTests
{
    /// <summary>
    /// Passed as the stored user, this opens the signed-in shell with the Admin role.
    /// </summary>
    static readonly HFPSdb.User Admin = new() { UserId = "a1", Name = "Admin", Role = "Admin", IsLogin = true };

    static Phone PhoneWithEvents(HFPSdb.User stored = null)
    {
        var phone = new Phone(stored);
        var today = DateTime.Today;
        foreach (var (title, date) in new[] { ("Later", today.AddDays(9)), ("Long ago", today.AddDays(-30)), ("Soon", today.AddDays(2)), ("Lately", today.AddDays(-3)) })
            Server.Add(EventModel.CollectionPath, new EventModel { Title = title, Venue = "Hall", Date = date.AddHours(10), Duration = "10:00 AM - 11:00 AM", Description = title + " details", ImageUrl = "file:///pics/" + title.Replace(' ', '_') + ".png" });
        return phone.Start();
    }

    [Fact]
    public void UpcomingEventsAreSoonestFirstAndATapShowsThePictureAndDetails()
    {
        // Events reach the screen from the server asynchronously, so the test waits for one to
        // render before asserting.
        var phone = PhoneWithEvents().Do("tap Upcoming Events").WaitFor("Later");

        // "Lately" is 3 days ago, so it does not belong under Upcoming.
        Assert.DoesNotContain("Lately", phone.Text);
        // "Soon" is at +2 days and "Later" at +9.
        Assert.True(phone.Text.IndexOf("Soon") < phone.Text.IndexOf("Later"));
        Assert.DoesNotContain("Soon details", phone.Text);

        // Tapping expands only that event, so other events' details stay hidden.
        phone.Do("tap Soon");
        Assert.Contains("Image: file:///pics/Soon.png", phone.Text);
        Assert.Contains("Soon details", phone.Text);
        Assert.DoesNotContain("Later details", phone.Text);

        // A second tap on the same event collapses it again.
        phone.Do("tap Soon");
        Assert.DoesNotContain("Soon details", phone.Text);
    }

    [Fact]
    public void OldEventsAreLatestFirst()
    {
        // Old Events is the default tab, so no tap is needed here.
        var phone = PhoneWithEvents().WaitFor("Long ago");

        Assert.DoesNotContain("Soon", phone.Text);
        // "Lately" at -3 days is more recent than "Long ago" at -30.
        Assert.True(phone.Text.IndexOf("Lately") < phone.Text.IndexOf("Long ago"));
    }

    [Fact]
    public void AnAdminAddsAnEventWithAPicture()
    {
        // New is opened once from the default tab, then the test goes back and switches to
        // Upcoming.
        var phone = PhoneWithEvents(Admin).Do("tap New").WaitFor("Add Event");
        phone.Do("back", "tap Upcoming Events").WaitFor("Later");
        // The picker lists the gallery folder by file name, so the contents need not be a real
        // image.
        File.WriteAllText(Path.Combine(phone.Gallery, "fair.png"), "not really a png");
        var day = DateTime.Today.AddDays(5);

        phone.Do("tap New", "tap Select Picture").WaitFor("fair.png");
        // The numbered fields are filled in screen order: title, venue, description, date, start
        // time and end time.
        phone.Do("type 1 Fair", "type 2 Park", "type 3 Stalls and games", "type 4 " + day.ToString("yyyy-MM-dd"), "type 5 16:00", "type 6 18:30", "tap Add")
             .WaitFor("Event created successfully.");
        phone.Do("tap OK");
        // After OK the form is cleared, leaving field (1) empty.
        Assert.Contains("(1) Title: \n", phone.Text.Replace("\r", ""));

        phone.Do("back").WaitFor("Fair");
        // "Fair" at +5 days sorts between "Soon" (+2) and "Later" (+9).
        Assert.True(phone.Text.IndexOf("Soon") < phone.Text.IndexOf("Fair") && phone.Text.IndexOf("Fair") < phone.Text.IndexOf("Later"));
        Assert.Contains("04:00 PM - 06:30 PM", phone.Text);
        var stored = Server.All<EventModel>(EventModel.CollectionPath).Single(e => e.Title == "Fair");
        // The stored Date is the chosen day plus the 16:00 start.
        Assert.Equal(day.AddHours(16), stored.Date);
        Assert.True(File.Exists(new Uri(stored.ImageUrl).LocalPath));
    }

    [Fact]
    public void AddingAsksForAPictureAndKeepsTheDefaultDay()
    {
        // Add without a picture stops with a prompt instead of saving.
        var phone = PhoneWithEvents(Admin).Do("tap New", "type 1 Meet", "tap Add").WaitFor("Select a picture for the event.");
        File.WriteAllText(Path.Combine(phone.Gallery, "meet.png"), "not really a png");

        phone.Do("tap OK", "tap Select Picture").WaitFor("meet.png");
        // The date field is never typed, so the day stays today, and 09:15 is 9.25 hours.
        phone.Do("type 5 09:15", "tap Add").WaitFor("Event created successfully.");
        Assert.Equal(DateTime.Today.AddHours(9.25), Server.All<EventModel>(EventModel.CollectionPath).Single(e => e.Title == "Meet").Date);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("User")]
    public void OnlyAnAdminHasNew(string role)
    {
        // A null role means no stored user and the public shell, while "User" is signed in without
        // admin rights.
        var stored = role == null ? null : new HFPSdb.User { UserId = "u1", Name = "Ravi", Role = role };
        var phone = PhoneWithEvents(stored);
        Assert.DoesNotContain("[toolbar: New]", phone.Text);
        phone.Do("tap Upcoming Events");
        Assert.DoesNotContain("[toolbar: New]", phone.Text);
    }
}
