using branoza.Views.Computers;
using ComputerSearch;
using Host;
using Xunit;

namespace branoza.Tests
{
    [Collection("app")]
    public class ComputerTests
    {
        [Fact]
        public void SearchingComputersListsTheMatchingAccounts()
        {
            var app = Phone.SignedIn();
            var name = "PC" + Environment.ProcessId;
            App.Connection.Add(new Novell.Directory.Ldap.LdapEntry("CN=" + name + ",CN=Computers," + Dc.BaseDn, new Novell.Directory.Ldap.LdapAttributeSet
            {
                new Novell.Directory.Ldap.LdapAttribute("objectClass", "computer"),
                new Novell.Directory.Ldap.LdapAttribute("sAMAccountName", name + "$"),
                new Novell.Directory.Ldap.LdapAttribute("userAccountControl", "4096"),
            }));
            try
            {
                var page = new ComputersPage();
                app.MainPage.Navigation.PushAsync(page);
                Platform.Settle(app);

                var search = (ComputerSearchViewModel)page.BindingContext;
                search.SearchCommand.Execute(name);

                var computer = Assert.Single(search.Computers);
                Assert.Equal(name, computer.Name);
                Assert.False(search.HasNoRecords);
                search.SearchCommand.Execute("NoSuchComputer");
                Assert.True(search.HasNoRecords);
            }
            finally
            {
                App.Connection.Delete("CN=" + name + ",CN=Computers," + Dc.BaseDn);
            }
        }
    }
}
