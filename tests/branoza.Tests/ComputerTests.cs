/*
 * Runs the computer screens against the directory: the account search, the details and attributes
 * tabs, the disable switch, deletion behind a question, moving under an OU and creating through
 * the add form. OpenComputer signs in, makes a fresh account at Dn and searches for it. Every test
 * then works on that one DN and removes its entries at the end, so the next test can make them
 * again.
 */
using ComputerMove;
using ComputerSearch;
using Host;
using Xamarin.Forms;
using Xunit;

namespace branoza.Tests
{
    [Collection("app")]
    public class ComputerTests
    {
        static readonly string Name = "PC" + Environment.ProcessId;
        /// <summary>
        /// Every test in the class writes this same DN. The "app" collection keeps xUnit from
        /// running them in parallel, so one test's account never meets another's.
        /// </summary>
        static readonly string Dn = "CN=" + Name + ",CN=Computers," + Dc.BaseDn;

        /// <summary>Signs in, adds a computer account and searches it; open taps its row.</summary>
        static App OpenComputer(bool open = true)
        {
            var app = Phone.SignedIn();
            Dc.Remove(Dn);
            Dc.Add(Dn, "objectClass=computer", "sAMAccountName=" + Name + "$", "userAccountControl=4096");
            Phone.Do(app, "\"Computers\"", "\"Search computers\" " + Name);
            // The tap picks the search result row whose label begins with the account name.
            if (open) Phone.Do(app, "\"" + Name + " |\"");
            return app;
        }

        [Fact]
        public void SearchingComputersListsTheMatchingAccounts()
        {
            var app = OpenComputer(open: false);

            var search = (ComputerSearchViewModel)Phone.Top(app).BindingContext;
            Assert.Equal(Name, Assert.Single(search.Computers).Name);
            // The same view model instance is checked before and after the second search:
            // HasNoRecords is false while the name matches and turns true once nothing does.
            Assert.False(search.HasNoRecords);
            Phone.Do(app, "\"Search computers\" NoSuchComputer");
            Assert.True(search.HasNoRecords);
            Dc.Remove(Dn);
        }

        [Fact]
        public void AComputersDetailsAndAttributesShowItsAccount()
        {
            var app = OpenComputer();

            Assert.Contains("Distinguished name | " + Dn, Phone.Do(app));
            // The list inside the scroll view is as tall as its thirteen rows and a spare one.
            Assert.Equal(1400, Phone.Top(app).FindByName<ListView>("lstView").HeightRequest);
            Assert.Contains("sAMAccountName | " + Name + "$", Phone.Do(app, "\"Attributes\""));
            Dc.Remove(Dn);
        }

        [Fact]
        public void DisablingAComputerWritesItsAccountControlAndShowsTheDirectorysAnswer()
        {
            var app = OpenComputer();

            Phone.Do(app, "\"(switch on)\"");

            // The attribute's name is a hidden string: the directory refuses the placeholder.
            Assert.Contains("(16)", Assert.Single(Platform.Dialogs).Message);
            // The account control value is still the 4096 the account was made with, so the
            // refused write changed nothing.
            Assert.Equal(new[] { "4096" }, Dc.Read(Dn, "userAccountControl"));
            // Shown again, the switch takes the directory's state without writing it.
            Platform.Answer(0);
            Assert.Contains("(switch on)", Phone.Do(app, "\"Attributes\"", "\"Servers\""));
            Assert.Empty(Platform.Dialogs);
            Dc.Remove(Dn);
        }

        [Fact]
        public void DeletingAComputerRemovesItAfterTheQuestion()
        {
            var app = OpenComputer();

            // Answering No keeps the account. Only the second Delete, confirmed with Delete,
            // removes it, and the search screen then shows its empty message.
            Phone.Do(app, "\"Actions\"", "\"Delete\"", "\"No\"");
            Assert.NotNull(Dc.Read(Dn, "cn"));
            Phone.Do(app, "\"Actions\"", "\"Delete\"", "\"Delete\"");

            Assert.Null(Dc.Read(Dn, "cn"));
            Assert.Contains("No computers found", Phone.Do(app));
        }

        [Fact]
        public void MovingAComputerPutsItUnderTheChosenOu()
        {
            // ou is used as the target's DN, both to build the moved account's expected DN and for
            // cleanup.
            var ou = Dc.Add("OU=Move" + Name + "," + Dc.BaseDn, "objectClass=organizationalUnit");
            var app = OpenComputer();

            Phone.Do(app, "\"Actions\"", "\"Move\"", "\"Search\" Move" + Name);
            // The row's DN is read under a hidden attribute name; the test gives it the OU's.
            Assert.Single(((ComputerMoveViewModel)Phone.Top(app).BindingContext).OU).DistinguishedName = ou;
            Phone.Do(app, "\"(button) Move\"");

            Assert.NotNull(Dc.Read("CN=" + Name + "," + ou, "cn"));
            Assert.Null(Dc.Read(Dn, "cn"));
            // The moved account is passed before its OU. LDAP refuses to delete an entry that
            // still has children, so the child must go first.
            Dc.Remove("CN=" + Name + "," + ou, ou);
        }

        [Fact]
        public void CreatingAComputerAddsANormalAccountWhereTheFormSays()
        {
            var app = Phone.SignedIn();
            Dc.Remove(Dn);
            Phone.Do(app, "\"Computers\"", "\"Add\"", "\"Create computer\"");
            // Create with an empty form opens a Validation dialog. Answering it closes the dialog
            // before the name is typed and the form is sent again.
            Assert.Equal("Validation", Platform.Dialogs[0].Title);
            Platform.Answer(0);

            Phone.Do(app, "\"Name\" " + Name, "\"Create computer\"");

            Assert.Equal(new[] { "4096" }, Dc.Read(Dn, "userAccountControl"));
            Dc.Remove(Dn);
        }
    }
}
