/*
 * Checks which shell opens depending on whether the local store holds a user, and that App takes
 * that user's id, name and role.
 */
using VELROREL;
using Xunit;

public class StartTests
{
    [Fact]
    public void WithNoStoredUserThePublicShellOpens()
    {
        var phone = new Phone().Start();

        // Asterisks mark the selected flyout item and tab.
        Assert.Contains("Flyout: *Events* | Help | Login", phone.Text);
        Assert.Contains("Tabs: *Old Events* | Upcoming Events", phone.Text);
        Assert.Null(App.UserId);
    }

    [Fact]
    public void WithAStoredUserTheSignedInShellOpensWithTheUsersIdNameAndRole()
    {
        var phone = new Phone(new HFPSdb.User { UserId = "u1", Name = "Asha", Role = "Admin", IsLogin = true }).Start();

        Assert.Contains("Register Page | User List Page | Logout", phone.Text);
        Assert.Equal(("u1", "Asha", "Admin"), (App.UserId, App.UserName, App.Role));
    }
}
