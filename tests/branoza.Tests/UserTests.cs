/*
 * Exercises user features against the live directory: creating a user through the form, searching
 * users, and converting account expiry dates. The create test puts the process id in the last name
 * so that reruns do not collide. It checks the outcome with Dc.Read rather than relying on what
 * the page reports.
 */
using Host;
using Xunit;

namespace branoza.Tests
{
    [Collection("app")]
    public class UserTests
    {
        [Fact]
        public void CreatingAUserChecksTheFormAndSendsTheEntryNamedFromIt()
        {
            var last = "Lee" + Environment.ProcessId;
            var dn = "CN=Ann." + last + ",CN=Users," + Dc.BaseDn;
            var app = Phone.SignedIn();
            Phone.Do(app, "\"Users\"", "\"Add\"");
            // Answers the dialog that opening the add form leaves pending, choosing its first
            // option.
            Platform.Answer(0);

            // Entering the first and last names fills in the email shown on the form as
            // Ann.<last>@.
            Assert.Contains("Email: Ann." + last + "@", Phone.Do(app, "\"First Name\" Ann", "\"Last Name\" " + last));
            Phone.Do(app, "\"OU\" CN=Users," + Dc.BaseDn, "\"Password:\" Passw0rd-2026!", "\"Create User\"");
            // The first Create User attempt ends in a single alert and writes nothing, as the null
            // from Read confirms.
            Assert.Single(Platform.Dialogs);
            Platform.Answer(0);
            Assert.Null(Dc.Read(dn, "cn"));
            Phone.Do(app, "11 Passw0rd-2026!", "\"Create User\"");

            // Its names go under hidden attribute names, which the directory refuses for this entry;
            // the page's own outcome alert follows the directory's answer.
            Assert.Contains("'" + dn + "'", Platform.Dialogs[0].Message);
            Assert.Equal(2, Platform.Dialogs.Count);
            // Read still returns null, so the refused add left no partial entry.
            Assert.Null(Dc.Read(dn, "cn"));
        }

        [Fact]
        public void SearchingUsersListsTheMatchesWhileTheMainThreadRuns()
        {
            var app = Phone.SignedIn();
            Phone.Do(app, "\"Users\"");
            var users = (UserList.UserListViewModel)Phone.Top(app).BindingContext;

            users.SearchCommand.Execute("Administrator");
            // IsLoading is already true right after Execute because the search runs as queued
            // work, and only Settle completes it.
            Assert.True(users.IsLoading);
            Platform.Settle(app);

            Assert.False(users.IsLoading);
            Assert.Single(users.Users);
            Assert.Contains("1 Result(s) Found", Phone.Do(app));
            // An unknown account name gives null rather than throwing.
            Assert.Null(ActiveDirectoryClient.DirectoryService.GetUserDetails("NoSuchUser"));
        }

        [Fact]
        public void AccountExpiryDatesGoToTheDirectoryAsFileTimeAndBack()
        {
            // This is the Windows file time of the Unix epoch, counted in 100-nanosecond units.
            Assert.Equal(116444736000000000, Branoza.Services.DirectoryHelper.DateTimeToTicks(new DateTime(1970, 1, 1)));
            var expiry = new DateTime(2027, 3, 1, 12, 30, 0);
            // Converting to ticks, then to a string, and back must return the same minute and
            // second.
            Assert.Equal(expiry, Branoza.Services.DirectoryHelper.TicksToDateTime(Branoza.Services.DirectoryHelper.DateTimeToTicks(expiry).ToString()));
        }
    }
}
