/*
 * Account tests for login, registration, the user list and logout. Each test starts a Phone,
 * optionally with a local user already stored, after seeding two server accounts: Zoya, an active
 * Admin, and Bala, with no active flag or role set. Steps go in as text commands through Do, and
 * WaitFor is given text the screen must come to show. The tests then check the screen text, the
 * server accounts read back with Server.All, the local users in DBManager and the user fields on
 * App.
 */
using HFPSdb;
using VELROREL;
using Xunit;
using Account = VELROREL.Model.User;

public class AccountTests
{
    static Phone PhoneWithUsers(HFPSdb.User stored = null)
    {
        var phone = new Phone(stored);
        Server.Add(Account.CollectionPath, new Account { Name = "Zoya", Email = "zoya@hfps", Password = "pw", MobileNo = "9000000001", IsActive = true, Role = "Admin" });
        Server.Add(Account.CollectionPath, new Account { Name = "Bala", Email = "bala@hfps", Password = "pw", MobileNo = "9000000002" });
        return phone.Start();
    }

    /// <summary>
    /// A local user already stored as logged in; the register, user list and logout tests start
    /// from it instead of logging in.
    /// </summary>
    static readonly HFPSdb.User SignedIn = new() { UserId = "z1", Name = "Zoya", Role = "Admin", IsLogin = true };

    [Fact]
    public void LoginChecksTheFieldsAndTheAccount()
    {
        var phone = PhoneWithUsers().Do("tap Login", "tap Login");
        Assert.Contains("Email is required.", phone.Text);
        Assert.Contains("Password is required.", phone.Text);

        phone.Do("type 1 zoya@hfps", "type 2 wrong", "tap Login").WaitFor("Login failed wrong user credentials.");

        // Bala's password is right but the account was never made active, so login is refused with
        // a warning and no local user is stored.
        phone.Do("type 1 bala@hfps", "type 2 pw", "tap Login").WaitFor("Account is not active");
        Assert.Contains("Warning", phone.Text);
        Assert.Empty(DBManager<HFPSdb.User>.Instance.GetAll());

        // Only the email is retyped, so the second entry must still hold pw from the step before.
        phone.Do("tap OK", "type 1 zoya@hfps", "tap Login").WaitFor("Logout");
        var zoya = Server.All<Account>(Account.CollectionPath).Single(u => u.Name == "Zoya");
        var stored = Assert.Single(DBManager<HFPSdb.User>.Instance.GetAll());
        // The server account's UserId is read back by name because it was never set when the
        // account was added.
        Assert.Equal((zoya.UserId, "Zoya", "Admin", true), (stored.UserId, stored.Name, stored.Role, stored.IsLogin));
        Assert.Equal((zoya.UserId, "Zoya", "Admin"), (App.UserId, App.UserName, App.Role));
    }

    [Fact]
    public void RegisterChecksTheFieldsAndWhatIsInUse()
    {
        // Typing a name and then clearing it, with no submit, must be enough to show the
        // required-name message.
        var phone = PhoneWithUsers(SignedIn).Do("tap Register Page", "type 1 x", "type 1 ");
        Assert.Contains("User name is required.", phone.Text);

        // 9000000002 is Bala's mobile and zoya@hfps is Zoya's email, so both in-use messages must
        // show from one submit.
        phone.Do("type 1 Chandra", "type 2 9000000002", "type 3 zoya@hfps", "type 4 Main Street", "type 5 secret", "tap Register")
             .WaitFor("This email is already exists.");
        Assert.Contains("Error", phone.Text);
        Assert.Contains("This mobile no. is already exists.", phone.Text);

        phone.Do("tap OK", "type 2 9000000003", "type 3 chandra@hfps", "tap Register").WaitFor("(1) Username: \n");
        var chandra = Server.All<Account>(Account.CollectionPath).Single(u => u.Name == "Chandra");
        // A new account must come out not active, with role User, keeping the address and password
        // typed earlier.
        Assert.Equal(("9000000003", "chandra@hfps", "Main Street", "secret", false, "User"), (chandra.MobileNo, chandra.Email, chandra.Address, chandra.Password, chandra.IsActive, chandra.Role));
        // CreatedAt must fall within the last minute by the local clock.
        Assert.InRange(chandra.CreatedAt, DateTime.Now.AddMinutes(-1), DateTime.Now);
    }

    [Fact]
    public void TheUserListShowsEveryUserByNameAndNewOnes()
    {
        var phone = PhoneWithUsers(SignedIn).Do("tap User List Page").WaitFor("Zoya");
        // The list is in name order, so Bala comes before Zoya, and mobile numbers show with a
        // +91- prefix.
        Assert.True(phone.Text.IndexOf("Bala") < phone.Text.IndexOf("Zoya"));
        Assert.Contains("+91-9000000002", phone.Text);

        // Mira is added on the server while the list is open and must appear without reopening it,
        // between Bala and Zoya by name.
        Server.Add(Account.CollectionPath, new Account { Name = "Mira", MobileNo = "9000000004" });
        phone.WaitFor("+91-9000000004");
        Assert.True(phone.Text.IndexOf("Bala") < phone.Text.IndexOf("Mira") && phone.Text.IndexOf("Mira") < phone.Text.IndexOf("Zoya"));
    }

    [Fact]
    public void LogoutClearsTheUserAndOpensThePublicShell()
    {
        var phone = PhoneWithUsers(SignedIn).Do("tap Logout");

        // After logout the flyout offers only Events, Help and Login, with Events marked.
        Assert.Contains("Flyout: *Events* | Help | Login", phone.Text);
        Assert.Empty(DBManager<HFPSdb.User>.Instance.GetAll());
        Assert.True(string.IsNullOrEmpty(App.UserId) && string.IsNullOrEmpty(App.UserName));
    }
}
