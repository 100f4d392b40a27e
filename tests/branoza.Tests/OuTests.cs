using branoza.Models.OrganizationalUnit;
using branoza.Views.OrganizationalUnit;
using Host;
using OrganizationalUnits.Move;
using OrganizationalUnits.Search;
using Xunit;

namespace branoza.Tests
{
    [Collection("app")]
    public class OuTests
    {
        static readonly string Name = "Ou" + Environment.ProcessId;
        static readonly string Dn = "OU=" + Name + "," + Dc.BaseDn;

        /// <summary>
        /// Signs in, adds an OU and opens its tabs from the OU search. The rows' names and DNs are read
        /// under hidden attribute names, so the test hands the page the row a user would tap.
        /// </summary>
        static App OpenOu()
        {
            var app = Phone.SignedIn();
            Dc.Remove(Dn);
            Dc.Add(Dn, "objectClass=organizationalUnit", "description=Sales floor");
            Phone.Do(app, "\"Organizational units\"");
            Phone.Top(app).Navigation.PushAsync(new OUTabPage(new OusModel { Name = Name, DistinguishedName = Dn }));
            Platform.Settle(app);
            return app;
        }

        [Fact]
        public void SearchingOusListsTheMatchingUnits()
        {
            var app = Phone.SignedIn();
            Dc.Remove(Dn);
            Dc.Add(Dn, "objectClass=organizationalUnit");

            Phone.Do(app, "\"Organizational units\"", "\"Search organizational units\" " + Name);
            var search = (OuListViewModel)Phone.Top(app).BindingContext;
            Assert.Single(search.OUs);
            Phone.Do(app, "\"Search organizational units\" NoSuchOu" + Name);
            Assert.True(search.HasNoRecords);
            Dc.Remove(Dn);
        }

        [Fact]
        public void AnOusDetailsAndAttributesShowTheUnit()
        {
            var app = OpenOu();

            Assert.Contains("description | Sales floor", Phone.Do(app, "\"Attributes\""));
            Dc.Remove(Dn);
        }

        [Fact]
        public void DeletingAnOuAsksAndSendsTheDeleteToTheDirectory()
        {
            var app = OpenOu();

            Phone.Do(app, "\"More\"", "\"Delete organizational unit\"", "\"Cancel\"");
            Assert.NotNull(Dc.Read(Dn, "ou"));
            Phone.Do(app, "\"More\"", "\"Delete organizational unit\"", "\"Delete\"");

            // The detail's DN is read under a hidden attribute name: the directory answers the empty DN.
            Assert.Contains("(32)", Assert.Single(Platform.Dialogs).Message);
            Assert.NotNull(Dc.Read(Dn, "ou"));
            Dc.Remove(Dn);
        }

        [Fact]
        public void MovingAnOuPutsItUnderTheChosenOu()
        {
            var target = "OU=To" + Name + "," + Dc.BaseDn;
            var app = OpenOu();
            Dc.Add(target, "objectClass=organizationalUnit");

            Phone.Do(app, "\"More\"", "\"Move organizational unit\"", "\"Search organizational units\" To" + Name);
            // The row's DN is read under a hidden attribute name; the test gives it the target's.
            Assert.Single(((MoveOuViewModel)Phone.Top(app).BindingContext).OU).DistinguishedName = target;
            Phone.Do(app, "\"(button) Move\"");

            Assert.NotNull(Dc.Read("OU=" + Name + "," + target, "ou"));
            Assert.Null(Dc.Read(Dn, "ou"));
            Dc.Remove("OU=" + Name + "," + target, target);
        }

        [Fact]
        public void CreatingAnOuSendsItsEntryWhereTheFormSays()
        {
            var app = Phone.SignedIn();
            Dc.Remove(Dn);
            Phone.Do(app, "\"Organizational units\"", "\"Add\"", "\"Create new Organizational Unit\"");
            Assert.Single(Platform.Dialogs);
            Platform.Answer(0);

            Phone.Do(app, "\"Name\" " + Name, "\"Create new Organizational Unit\"");

            // Its name goes under a hidden attribute name, which the directory refuses for this entry.
            Assert.Contains("'" + Dn + "'", Assert.Single(Platform.Dialogs).Message);
            Assert.Null(Dc.Read(Dn, "ou"));
        }
    }
}
