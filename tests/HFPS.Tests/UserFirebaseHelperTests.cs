/*
 * Runs UserFirebaseHelper through a full add, get, update and delete cycle against a fresh data
 * folder.
 */
using VELROREL.Helpers;
using VELROREL.Model;
using Xunit;

public class UserFirebaseHelperTests
{
    [Fact]
    public async Task AddsGetsUpdatesAndDeletesUsers()
    {
        // No Phone is created here, so the test points HFPS_DATA at a fresh folder itself.
        Environment.SetEnvironmentVariable("HFPS_DATA", Phone.NewFolder("data"));
        var helper = new UserFirebaseHelper();

        var created = new DateTime(2026, 1, 2, 3, 4, 5);
        var key = await helper.AddUser(new User { Name = "Ravi", MobileNo = "9111111111", CreatedAt = created });
        await helper.AddUser(new User { Name = "Asha", MobileNo = "9222222222" });

        Assert.Equal("Ravi", (await helper.GetUser(key)).Name);
        Assert.Equal(key, (await helper.GetUserByMobile("9111111111")).UserId);

        // The update omits CreatedAt.
        await helper.UpdateUser(new User { UserId = key, Name = "Ravi K", MobileNo = "9111111111" });
        var updated = await helper.GetUser(key);
        // The original creation time survives the update that left it unset.
        Assert.Equal(("Ravi K", created), (updated.Name, updated.CreatedAt));
        Assert.Equal(2, (await helper.GetAllUser()).Count);

        await helper.DeleteUser(key);
        // A deleted id returns null rather than throwing.
        Assert.Null(await helper.GetUser(key));
        Assert.Equal("Asha", Assert.Single(await helper.GetAllUser()).Name);
    }
}
