/*
 * Drives the browse screens of a signed-in app. The first test lists the entries below the base
 * DN, narrows them by name and then by the phone filter, and pops pages through a path label. The
 * second adds a computer from the browse page and checks the account it leaves in the directory.
 * Both tests remove the OU or computer they made once their checks pass.
 */
using BrowseViewModels;
using Host;
using Xunit;

namespace branoza.Tests
{
    [Collection("app")]
    public class BrowseTests
    {
        /// <summary>
        /// The process id in the name keeps this test's entries apart from those of test runs in
        /// other processes.
        /// </summary>
        static readonly string Name = "Br" + Environment.ProcessId;

        [Fact]
        public void BrowsingListsTheEntriesBelowTheBaseByTheChosenFilter()
        {
            var app = Phone.SignedIn();
            var ou = "OU=" + Name + "," + Dc.BaseDn;
            Dc.Remove(ou);
            Dc.Add(ou, "objectClass=organizationalUnit");

            var screen = Phone.Do(app, "\"Browse\"");
            var browse = (BrowseViewModel)Phone.Top(app).BindingContext;
            Assert.Contains("(tap) " + Dc.BaseDn, screen);
            Assert.True(browse.BrowseData.Count > 1);

            Assert.Contains("1 out of 1 ITEMS", Phone.Do(app, "\"Search by name\" " + Name));
            Assert.Single(browse.BrowseData);
            // Switching the segment to the phone filter makes the same search text match nothing,
            // and the next screen shows the search box's placeholder for that filter.
            Assert.Contains("No records found", Phone.Do(app, "\"(segments)\" Phone"));
            Assert.Contains("Search by phone", Phone.Do(app));

            // A path label short of the last removes the levels between it and this page. The canonical
            // names are read under a hidden attribute name; the test gives them.
            var navigation = Phone.Top(app).Navigation;
            foreach (var level in new[] { Name, Name + "/Inner" })
                navigation.PushAsync(new Views.Browse.BrowsePage(new Models.Browse.BrowseModel { Name = level, DistinguishedName = ou, CanonicalName = "example.test/" + level }));
            Platform.Settle(app);
            var top = Phone.Top(app);
            // The depth is taken after both pages are pushed. Tapping the first label must then
            // pop only the one page between it and the top page, and the page on top stays the
            // same.
            var depth = navigation.NavigationStack.Count;
            Phone.Do(app, "\"(tap) " + Name + "\"");
            Assert.Same(top, Phone.Top(app));
            Assert.Equal(depth - 1, navigation.NavigationStack.Count);
            Dc.Remove(ou);
        }

        [Fact]
        public void AnObjectAddedWhileBrowsingIsCreatedAtTheBrowsedPlace()
        {
            var app = Phone.SignedIn();
            var dn = "CN=" + Name + "," + Dc.BaseDn;
            Dc.Remove(dn);

            Phone.Do(app, "\"Browse\"", "\"Add\"", "\"Computer\"", "\"Name\" " + Name, "\"Create computer\"");

            // Reading 4096 at a DN directly under the base shows the computer was created at the
            // browsed place with the value its form writes.
            Assert.Equal(new[] { "4096" }, Dc.Read(dn, "userAccountControl"));
            Dc.Remove(dn);
        }
    }
}
