using BrowseViewModels;
using Host;
using Xunit;

namespace branoza.Tests
{
    [Collection("app")]
    public class BrowseTests
    {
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
            Assert.Contains("No records found", Phone.Do(app, "\"(segments)\" Phone"));
            Assert.Contains("Search by phone", Phone.Do(app));
            Dc.Remove(ou);
        }

        [Fact]
        public void AnObjectAddedWhileBrowsingIsCreatedAtTheBrowsedPlace()
        {
            var app = Phone.SignedIn();
            var dn = "CN=" + Name + "," + Dc.BaseDn;
            Dc.Remove(dn);

            Phone.Do(app, "\"Browse\"", "\"Add\"", "\"Computer\"", "\"Name\" " + Name, "\"Create computer\"");

            Assert.Equal(new[] { "4096" }, Dc.Read(dn, "userAccountControl"));
            Dc.Remove(dn);
        }
    }
}
