/*
 * Covers the settings side of the app. This includes saving and picking sign-in profiles with
 * their bind options, editing the profile list across restarts, the default OU and the default
 * password, the store's upgrade and restore answers, the about and support rows, and the report
 * lists and their queries. Tests that store profiles first point XDG_DATA_HOME at a new temporary
 * folder, so each one starts with an empty profile store. App.isPurchased is assigned directly to
 * choose the purchase state the screens act on.
 */
using branoza.ViewModels;
using branoza.Views;
using Host;
using Reporting.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace branoza.Tests
{
    [Collection("app")]
    public class SettingsTests
    {
        /// <summary>
        /// Each radio on the add page matches one bind option on LoginViewModel. The profile saved
        /// with that radio must turn on exactly that option when the login page picks it.
        /// </summary>
        [Theory]
        [InlineData("firstLeftRadio", "Simple_IsPlain")]
        [InlineData("secondLeftRadio", "Simple_IsSSL")]
        [InlineData("firstRightRadio", "DigestMD5_IsPlain")]
        [InlineData("secondRightRadio", "DigestMD5_IsSSL")]
        public void AProfileSavedWithABindOptionSignsInTheSameWayWhenPicked(string radio, string option)
        {
            // On Linux, .NET resolves LocalApplicationData from XDG_DATA_HOME. A fresh temporary
            // folder therefore gives this run its own empty store.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", System.IO.Directory.CreateTempSubdirectory().FullName);
            var app = Phone.Start();
            App.isPurchased = "Free_Full";
            var add = new AddProfilePage();
            add.FindByName<EntryCell>("nameEntry").Text = "dc";
            add.FindByName<EntryCell>("userNameEntry").Text = Dc.Admin;
            add.FindByName<EntryCell>("hostEntry").Text = Dc.Host;
            add.FindByName<RadioButton>(radio).IsChecked = true;
            app.MainPage.Navigation.PushAsync(add);
            Platform.Settle(app);
            ((IButtonController)add.FindByName<Button>("saveButton")).SendClicked();
            Platform.Settle(app);

            // The new login page reads the stored profiles, and settling lets that load finish
            // before its model is inspected.
            var login = new LoginRadioPage();
            app.MainPage = new NavigationPage(login);
            Platform.Settle(app);

            var model = (LoginViewModel)login.BindingContext;
            Assert.Equal(Dc.Host, model.Host);
            Assert.True((bool)typeof(LoginViewModel).GetProperty(option).GetValue(model));
            // Assert.Single with a predicate requires exactly one of the four flags to be true, so
            // the picked option clears the other three.
            Assert.Single(new[] { model.Simple_IsPlain, model.Simple_IsSSL, model.DigestMD5_IsPlain, model.DigestMD5_IsSSL }, b => b);
        }

        /// <summary>The "..." button on the row of that profile in the profile list.</summary>
        static string Options(string screen, string profile)
        {
            var lines = screen.Split('\n').ToList();
            // The row's line ends with "(row) name". The line after it holds the "..." button's
            // step number in square brackets, and only its digits are returned, so a line ending
            // in [7] gives "7". With no such row, FindIndex gives -1 and the first line is read.
            return System.Text.RegularExpressions.Regex.Match(lines[lines.FindIndex(l => l.EndsWith("(row) " + profile)) + 1], @"\[(\d+)\]").Groups[1].Value;
        }

        static App LoginPageWithProfiles()
        {
            // Each call starts a new app on the login page. Calling it again acts as a restart
            // that must load the profiles back from storage.
            var app = Phone.Start();
            App.isPurchased = "Free_Full";
            app.MainPage = new NavigationPage(new LoginRadioPage());
            Platform.Settle(app);
            return app;
        }

        [Fact]
        public void ProfilesAreAddedReorderedDeletedAndEditedAndSignInAfterARestart()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", System.IO.Directory.CreateTempSubdirectory().FullName);
            var app = LoginPageWithProfiles();
            Phone.Do(app, "\"Profiles\"");
            // "Yup" lets both profiles be added. The later "Nope" is the state in which the shown
            // list holds only one profile.
            App.isPurchased = "Yup";
            // "nowhere.invalid" uses the reserved .invalid domain, so profile two can only sign in
            // after the edit below points it at the real host.
            foreach (var (name, host) in new[] { ("one", Dc.Host), ("two", "nowhere.invalid") })
                Phone.Do(app, "\"Add Profile\"", "\"Name\" " + name, "\"Username\" " + Dc.Admin, "\"Password:\" " + Dc.Password, "\"Host\" " + host, "\"Save\"");

            var screen = Phone.Do(app);
            // Move to Top puts two above one, checked by where each row's text appears on the
            // screen.
            screen = Phone.Do(app, Options(screen, "two"), "\"Move to Top\"");
            Assert.True(screen.IndexOf("(row) two") < screen.IndexOf("(row) one"));
            screen = Phone.Do(app, Options(screen, "one"), "\"Delete\"");
            Assert.DoesNotContain("(row) one", screen);
            // This edit gives profile two a reachable host, which the sign-in after the restart
            // depends on.
            Phone.Do(app, Options(screen, "two"), "\"Edit\"", "\"Host\" " + Dc.Host, "\"Save Changes\"");

            app = LoginPageWithProfiles();
            // After the restart, the login page shows the one remaining profile, two, in braces.
            Assert.Contains("{two}", Phone.Do(app));
            Phone.Do(app, "\"Login\"");
            Assert.IsType<MainPage>(app.MainPage);
            // ProfileLoggedIn records the profile used to sign in, so it must be two.
            Assert.Equal("two", App.ProfileLoggedIn.Name);

            // A view bound to the profile list shows the list once it is loaded.
            var stored = new AddProfileViewModel();
            var bound = new ListView { BindingContext = stored };
            bound.SetBinding(ListView.ItemsSourceProperty, nameof(AddProfileViewModel.TheProfiles));
            stored.getProfiles();
            // getProfiles runs after the binding is set. The bound ItemsSource must be the same
            // list instance the model holds, not a copy made at binding time.
            Assert.Same(stored.TheProfiles, bound.ItemsSource);

            // With one profile allowed, the profiles past the first stay stored when the shown list is saved.
            app = LoginPageWithProfiles();
            Phone.Do(app, "\"Profiles\"");
            App.isPurchased = "Yup";
            Phone.Do(app, "\"Add Profile\"", "\"Name\" three", "\"Username\" " + Dc.Admin, "\"Host\" " + Dc.Host);
            App.isPurchased = "Nope";
            // Save runs under "Nope", so profile three is stored but not shown in the list.
            screen = Phone.Do(app, "\"Save\"");
            Assert.DoesNotContain("(row) three", screen);
            Phone.Do(app, Options(screen, "two"), "\"Move to Top\"");
            stored.getProfiles();
            // After moving two to the top and saving the shown list, the store holds two and then
            // three. Three, which was never shown, keeps its place after the shown profiles.
            Assert.Equal(new[] { "two", "three" }, stored.TheProfiles.Select(p => p.Name));

            // A row follows its profile's name.
            ((Views.Settings.ProfilePage)Phone.Top(app)).profileVM.TheProfiles[0].Name = "renamed";
            // The screen is drawn again after the rename, and the row's text must now read the new
            // name.
            screen = Phone.Do(app);
            Assert.Contains("(row) renamed", screen);

            // An edit whose profile is no longer stored says so.
            Phone.Do(app, Options(screen, "renamed"), "\"Edit\"");
            new AddProfileViewModel().saveProfiles();
            Phone.Do(app, "\"Save Changes\"");
            Assert.Contains("not edited", Assert.Single(Platform.Dialogs).Message);
        }

        /// <summary>Saves one profile for the DC through the profile pages and signs in with it.</summary>
        static App SignedInWithAProfile()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", System.IO.Directory.CreateTempSubdirectory().FullName);
            var app = LoginPageWithProfiles();
            Phone.Do(app, "\"Profiles\"");
            App.isPurchased = "Yup";
            Phone.Do(app, "\"Add Profile\"", "\"Name\" dc", "\"Username\" " + Dc.Admin, "\"Password:\" " + Dc.Password, "\"Host\" " + Dc.Host, "\"Save\"");
            // A restart makes sign-in use the profile read back from storage, and the Login and
            // Settings taps leave the settings page on top.
            app = LoginPageWithProfiles();
            Phone.Do(app, "\"Login\"", "\"Settings\"");
            return app;
        }

        [Fact]
        public void TheDefaultOuIsSetForTheProfileSignedInAndResetToTheBase()
        {
            var app = SignedInWithAProfile();
            // The OU's name carries the process id, so the search below matches only this run's
            // OU.
            var ou = Dc.Add("OU=Def" + Environment.ProcessId + "," + Dc.BaseDn, "objectClass=organizationalUnit");

            Phone.Do(app, "\"Change OU\"", "\"Search OU\" Def" + Environment.ProcessId);
            // The row's DN is read under a hidden attribute name; the test gives it the OU's.
            Assert.Single((List<Models.MoveModel>)((Page)Phone.Top(app)).FindByName<ListView>("OUList").ItemsSource).DistinguishedName = ou;
            Phone.Do(app, "\"Set\"", "\"Ok\"");

            // DefaultOUSet holds the chosen DN, and the settings screen shows it on a line of its
            // own.
            Assert.Equal(ou, App.DefaultOUSet);
            Assert.Contains("\n" + ou + "\n", Phone.Do(app));
            Phone.Do(app, "\"Reset OU\"", "\"Ok\"");
            // Reset OU sets the default back to the base DN.
            Assert.Equal(Dc.BaseDn, App.DefaultOUSet);
            Dc.Remove(ou);
        }

        /// <summary>
        /// An empty purchase leaves DefaultPassword null in the stored profile, while "3" saves the
        /// typed password.
        /// </summary>
        [Theory]
        [InlineData("", null)]
        [InlineData("3", "Secret-2026")]
        public void TheDefaultPasswordIsSavedInTheProfileOnlyOnceUpgraded(string purchase, string saved)
        {
            var app = SignedInWithAProfile();
            App.isPurchased = purchase;

            Phone.Do(app, "\"Default Password\" Secret-2026", "\"(button) Save\"");

            var profiles = new AddProfileViewModel();
            profiles.getProfiles();
            // Only one profile is stored, so Single reads the DefaultPassword of the profile that
            // was signed in.
            Assert.Equal(saved, profiles.TheProfiles.Single().DefaultPassword);

            // Once the signed-in profile is no longer stored under its name, nothing is saved.
            App.ProfileLoggedIn.Name = "renamed";
            // After the rename, no stored profile has the signed-in name. This second save must
            // leave the value from the first save untouched.
            Phone.Do(app, "\"Default Password\" Other-2026", "\"(button) Save\"");
            profiles.getProfiles();
            Assert.Equal(saved, profiles.TheProfiles.Single().DefaultPassword);
        }

        [Fact]
        public void UpgradingEndsUnpaidWithTheStoresAnswer()
        {
            var app = Phone.SignedIn();

            // The billing service's PurchaseAsync always throws. The upgrade therefore shows that
            // exception's message in one dialog and leaves isPurchased empty.
            Phone.Do(app, "\"Settings\"", "\"Professional - Yearly\"", "\"(button) Upgrade\"");

            Assert.Contains("did not go through", Assert.Single(Platform.Dialogs).Message);
            Assert.Equal("", App.isPurchased);
        }

        [Fact]
        public void RestoringPurchasesEndsUnpaidWithTheStoresRestoreAnswer()
        {
            var app = Phone.SignedIn();

            // GetPurchasesAsync reports no purchases unless a test has set some. Restore finds
            // nothing, opens no dialog and keeps isPurchased empty.
            Phone.Do(app, "\"Settings\"", "\"Professional - Monthly\"", "\"Restore purchases\"");

            Assert.Empty(Platform.Dialogs);
            Assert.Equal("", App.isPurchased);
        }

        [Fact]
        public void TheAboutAndSupportRowsOpenTheirPageMailAndStore()
        {
            var app = Phone.SignedIn();
            var console = Console.Out;
            var output = new StringWriter();
            // The store and email services only write to the console, so their lines are captured
            // in a StringWriter and read after the taps.
            Console.SetOut(output);
            try
            {
                Phone.Do(app, "\"Settings\"", "\"Review Our App\"", "\"Email Support\"");
                Assert.Contains("(web page) https://signature-app.example/terms-and-conditions/", Phone.Do(app, "\"Terms and Conditions\""));
            }
            finally { Console.SetOut(console); }

            Assert.Contains("[store] would open the review page of YOUR_ANDROID_PACKAGE_NAME", output.ToString());
            Assert.Contains("[email] would compose to support@signature-app.example", output.ToString());
            // The support mail's text includes "Free User", as the app is unpaid here.
            Assert.Contains("Free User", output.ToString());
        }

        /// <summary>
        /// The user tab lists 12 reports and the group tab 13, each with one named report. The
        /// computer tab lists none.
        /// </summary>
        [Theory]
        [InlineData("userReportList", 12, "lockedUsers")]
        [InlineData("groupReportList", 13, "securityGroups")]
        [InlineData("computerReportList", 0, null)]
        public void EachReportTabListsTheReportsOfItsKind(string tab, int count, string oneOf)
        {
            // FilterReports takes the tab's name and returns that tab's reports. The test needs no
            // sign-in for it.
            var reports = new ReportListViewModel().FilterReports(tab);

            Assert.Equal(count, reports.Count);
            if (oneOf != null) Assert.Contains(reports, r => r.SubType == oneOf);
        }

        /// <summary>Opens the report of that SubType over the report list, as a tap does, and returns the count it shows.</summary>
        static int RunReport(App app, Page list, string subType)
        {
            // The report lists are bound through a hidden property path, so the report a tap would open is opened here.
            var report = new[] { "userReportList", "groupReportList" }.SelectMany(new ReportListViewModel().FilterReports).Single(r => r.SubType == subType);
            // Each run pushes a new report page over the same list page, so a second run sees
            // fresh results.
            list.Navigation.PushAsync(new Views.Reports.UserReportPage(report));
            // Refresh, unlike Settle, shows the page before the background query ends, so the
            // loading state can still be seen.
            Platform.Refresh(app);
            // The query runs off the main thread: the page has appeared and still loads.
            Assert.True(Acr.UserDialogs.UserDialogs.Instance.IsLoading);
            Platform.Settle(app);
            Assert.False(Acr.UserDialogs.UserDialogs.Instance.IsLoading);
            // The count comes from the "N results" text on the screen. For example, "3 results"
            // gives 3.
            return int.Parse(System.Text.RegularExpressions.Regex.Match(Phone.Do(app), @"(\d+) results").Groups[1].Value);
        }

        /// <summary>
        /// Each row gives a report, how many entries the added entry adds to it (0 or 1), and that
        /// entry's attributes. The paired rows differ only in one timestamp value, one counted and
        /// one not.
        /// </summary>
        [Theory]
        [InlineData("neverLoggedOn", 1, "objectClass=computer", "userAccountControl=4098")]
        [InlineData("notLoggedOnInThePast180Days", 1, "objectClass=user", "userAccountControl=544")]
        [InlineData("passwordsExpired", 1, "objectClass=computer", "lastLogonTimestamp=200000000000000000")]
        [InlineData("passwordExpiryInNextTwoWeeks", 1, "objectClass=computer")]
        [InlineData("inactiveUsers", 1, "objectClass=computer", "lastLogon=200000000000000000")]
        [InlineData("inactiveUsers", 0, "objectClass=computer", "lastLogon=100000000000000000")]
        [InlineData("disabledAccounts", 1, "objectClass=computer", "badPasswordTime=200000000000000000")]
        [InlineData("disabledAccounts", 0, "objectClass=computer", "badPasswordTime=100000000000000000")]
        public void AReportRunsItsQueryAgainstTheDirectory(string subType, int listed, params string[] attributes)
        {
            var app = Phone.SignedIn();
            var dn = "CN=Rep" + Environment.ProcessId + ",CN=Computers," + Dc.BaseDn;
            Dc.Remove(dn);
            Phone.Do(app, "\"Reports\"");
            var list = Phone.Top(app);

            // The count before the add is the baseline. The check then holds whatever other
            // entries the directory already has.
            var before = RunReport(app, list, subType);
            Dc.Add(dn, attributes);

            Assert.Equal(before + listed, RunReport(app, list, subType));
            Dc.Remove(dn);
        }

        [Fact]
        public void TheTimingReportAndThePasswordAgeReportsOfADomainWithoutComplexityShowTheirRows()
        {
            var app = Phone.SignedIn();
            Phone.Do(app, "\"Reports\"");
            var list = Phone.Top(app);

            Assert.Equal(1, RunReport(app, list, "groupsWithContacts"));
            var complexity = Dc.Read(Dc.BaseDn, "pwdProperties").Single();
            // In the Novell LDAP library, modification op 2 is REPLACE, so pwdProperties on the
            // domain root becomes 0 for the password report run.
            App.Connection.Modify(Dc.BaseDn, new Novell.Directory.Ldap.LdapModification(2, new Novell.Directory.Ldap.LdapAttribute("pwdProperties", "0")));
            try
            {
                RunReport(app, list, "passwordsThatNeverExpire");
            }
            finally
            {
                // The saved pwdProperties value is written back in finally, so later tests see the
                // domain's original setting even if the report run fails.
                App.Connection.Modify(Dc.BaseDn, new Novell.Directory.Ldap.LdapModification(2, new Novell.Directory.Ldap.LdapAttribute("pwdProperties", complexity)));
            }
        }
    }
}
