/*
 * Drives the whole app through the Host platform layer as a user would, and checks what its pages
 * and dialogs show. Phone.Start resets the static App state that earlier tests leave behind.
 * SignIn fills in the login page's view model and runs its command, and Do types commands into a
 * text Screen. Each of these steps ends with Platform.Settle, so queued work is finished before
 * the next assertion. StartTests use the helpers to cover every bind option, refusals shown as
 * alerts, each menu entry, sign-out, and signing in again after a server restart.
 */
using branoza.ViewModels;
using branoza.Views;
using Host;
using Xamarin.Forms;
using Xunit;

namespace branoza.Tests
{
    /// <summary>The app as the platform stand-in runs it: started, settled, its pages driven as a user would.</summary>
    public static class Phone
    {
        public static App Start()
        {
            Platform.Init();
            // Resets the purchase flag and drops any connection an earlier test left in the
            // statics, so each run starts from the login page.
            App.isPurchased = "";
            App.Connection?.Disconnect();
            App.Connection = null;
            return (App)Platform.Start(() => new App());
        }

        /// <summary>
        /// The topmost page is the last one in the chain that Platform.Chain returns for the app.
        /// </summary>
        public static Page Top(App app) => Platform.Chain(app).Last();

        /// <summary>Signs in from the login page with the chosen bind option and lets the app settle.</summary>
        public static void SignIn(App app, Action<LoginViewModel> option = null, string password = null, string host = Dc.Host)
        {
            var login = (LoginViewModel)Top(app).BindingContext;
            login.Host = host;
            login.Username = Dc.Admin;
            login.Password = password ?? Dc.Password;
            // Clearing Simple_IsPlain first means the callback's own flag is the only bind option
            // set; with no callback, the login page's current choice is kept.
            if (option != null)
            {
                login.Simple_IsPlain = false;
                option(login);
            }
            login.LoginCommand.Execute(null);
            // Settle lets the login's queued work finish, so callers then see either the menu or
            // the refusal dialog.
            Platform.Settle(app);
        }

        public static App SignedIn()
        {
            var app = Start();
            SignIn(app);
            Assert.IsType<MainPage>(app.MainPage);
            return app;
        }

        /// <summary>Types host/'s screen commands one after another, as a user of host/ does; returns the screen then shown.</summary>
        public static string Do(App app, params string[] commands)
        {
            var screen = new Screen();
            foreach (var command in commands)
            {
                var shown = screen.Draw(app);
                // The screen drawn before each command serves only as the failure message when
                // that command is not offered.
                Assert.True(screen.Command(app, command), command + " is not on the screen:\n" + shown);
                Platform.Settle(app);
            }
            // The screen is drawn again after the last command; with no commands, this just
            // returns the current screen.
            return screen.Draw(app);
        }
    }

    [Collection("app")]
    public class StartTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SigningInWithASimpleBindShowsTheMenu(bool ssl)
        {
            var app = Phone.Start();
            Assert.IsType<LoginRadioPage>(Phone.Top(app));

            // The callback sets one flag, SSL when ssl is true and plain otherwise; the cast to
            // Action lets the conditional choose between two lambdas.
            Phone.SignIn(app, o => (ssl ? (Action)(() => o.Simple_IsSSL = true) : () => o.Simple_IsPlain = true)());

            Assert.IsType<MainPage>(app.MainPage);
            Assert.IsType<MenuPage>(Phone.Top(app));
            Assert.True(App.IsUserLoggedIn());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DigestMd5EndsInTheRefusalShownAsAnAlert(bool ssl)
        {
            var app = Phone.Start();
            Phone.SignIn(app, o => (ssl ? (Action)(() => o.DigestMD5_IsSSL = true) : () => o.DigestMD5_IsPlain = true)());

            // The refused bind leaves the login page on top, and exactly one dialog carries result
            // code 86.
            Assert.IsType<LoginRadioPage>(Phone.Top(app));
            var alert = Assert.Single(Platform.Dialogs);
            Assert.Contains("(86)", alert.Message);
        }

        [Theory]
        [InlineData(Dc.Host, "wrong", "InvalidCredentials (49)")]
        [InlineData("", null, "ConnectError (91)")]
        public void AWrongPasswordOrNoHostShowsTheRefusal(string host, string password, string refusal)
        {
            var app = Phone.Start();
            Phone.SignIn(app, password: password, host: host);

            Assert.IsType<LoginRadioPage>(Phone.Top(app));
            Assert.Contains(refusal, Assert.Single(Platform.Dialogs).Message);
        }

        [Theory]
        [InlineData("users", typeof(UsersPage))]
        [InlineData("computers", typeof(Views.Computers.ComputersPage))]
        [InlineData("groups", typeof(Views.Groups.GroupsPage))]
        [InlineData("browse", typeof(Views.Browse.BrowsePage))]
        [InlineData("ous", typeof(Views.OrganizationalUnit.OUsPage))]
        [InlineData("reports", typeof(Views.Reports.ReportListPage))]
        [InlineData("settings", typeof(SettingsPage))]
        public void EachMenuEntryOpensItsPage(string action, Type page)
        {
            var app = Phone.SignedIn();
            var menu = (MenuPage)Phone.Top(app);

            // Setting SelectedItem acts as the tap; Single fails the test if no entry, or more
            // than one, has that action.
            menu.LstMenuItem.SelectedItem = ((IEnumerable<Models.HomeModel>)menu.LstMenuItem.ItemsSource).Single(m => m.Action == action);
            Platform.Settle(app);

            Assert.IsType(page, Phone.Top(app));
            // An empty dialog list shows that opening the page raised no error alert.
            Assert.Empty(Platform.Dialogs);
        }

        [Fact]
        public void SigningOutDisconnectsAndShowsTheLoginPage()
        {
            var app = Phone.SignedIn();
            // The old connection is kept in a local because logout sets App.Connection to null,
            // and the test still has to see that object disconnected.
            var connection = App.Connection;

            ((MainMenu.MainMenuViewModel)Phone.Top(app).BindingContext).LogoutCommand.Execute(null);
            Platform.Settle(app);

            Assert.False(connection.Connected);
            Assert.Null(App.Connection);
            Assert.IsType<LoginRadioPage>(Phone.Top(app));
        }

        [Fact]
        public void ResumeSignsInAgainAfterTheServerDroppedTheConnection()
        {
            var app = Phone.SignedIn();
            var dropped = App.Connection;
            // After the restart, the Computers search runs over a connection the server has
            // already dropped.
            Dc.Restart();
            Phone.Do(app, "\"Computers\"", "\"Search computers\" DC");

            // Resume has to replace the dropped connection with a new signed-in one, which NotSame
            // and IsUserLoggedIn check.
            app.SendResume();
            Platform.Settle(app);

            Assert.NotSame(dropped, App.Connection);
            Assert.True(App.IsUserLoggedIn());
        }
    }
}
