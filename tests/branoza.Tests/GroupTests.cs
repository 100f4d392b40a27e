/*
 * Runs the group screens against the directory. It covers searches with filter characters in the
 * name, the details and attributes tabs, delete and move from the menu, and which membership
 * editors each purchase value opens. OpenGroup sets App.isPurchased before it pushes the group's
 * tab page, and the theories compare the Add buttons and notices each value shows. The last theory
 * calls the group service directly, without the screens, to check the candidate searches for each
 * group type.
 */
using branoza.Models.Groups;
using branoza.Views.Groups;
using GroupSearch2;
using Host;
using Xamarin.Forms;
using Xunit;

namespace branoza.Tests
{
    [Collection("app")]
    public class GroupTests
    {
        /// <summary>
        /// The process id in the name keeps these groups apart from those made by test runs in
        /// other processes.
        /// </summary>
        static readonly string Name = "Grp" + Environment.ProcessId;
        static readonly string Dn = "CN=" + Name + ",CN=Users," + Dc.BaseDn;

        /// <summary>
        /// Signs in, adds a group and opens its tabs from the group search. The rows' names and DNs are
        /// read under hidden attribute names, so the test hands the page the row a user would tap.
        /// </summary>
        static App OpenGroup(string purchase = "")
        {
            var app = Phone.SignedIn();
            // isPurchased is a plain string. The empty default is the unbought state, in which the
            // members tab shows no Add.
            App.isPurchased = purchase;
            Dc.Remove(Dn);
            Dc.Add(Dn, "objectClass=group", "sAMAccountName=" + Name);
            Phone.Do(app, "\"Groups\"");
            Phone.Top(app).Navigation.PushAsync(new GroupTabPage(new GroupModel { Name = Name, DistinguishedName = Dn, SamAccountName = Name }));
            Platform.Settle(app);
            return app;
        }

        [Fact]
        public void SearchingGroupsListsTheMatchingGroupsFilterCharactersIncluded()
        {
            var app = Phone.SignedIn();
            // Parentheses and an asterisk are LDAP filter syntax. The first search can only match
            // this one entry if the app escapes them in the filter it sends. The (a*c) search must
            // then find nothing instead of treating the asterisk as a wildcard.
            var dn = "CN=" + Name + "(a*b),CN=Users," + Dc.BaseDn;
            Dc.Remove(dn);
            Dc.Add(dn, "objectClass=group", "sAMAccountName=" + Name);

            Phone.Do(app, "\"Groups\"", "\"Find\" " + Name + "(a*b)");
            var search = (GroupSearchViewModel)Phone.Top(app).BindingContext;
            Assert.Single(search.Groups);
            Phone.Do(app, "\"Find\" " + Name + "(a*c)");
            Assert.Empty(search.Groups);
            Assert.True(search.HasNoRecords);
            Dc.Remove(dn);
        }

        [Fact]
        public void AGroupsDetailsAndAttributesShowTheGroup()
        {
            var app = OpenGroup();

            Assert.Contains("Members (0)", Phone.Do(app));
            // The list inside the scroll view is as tall as its four rows and a spare one.
            Assert.Equal(500, Phone.Top(app).FindByName<ListView>("lstView").HeightRequest);
            Assert.Contains("sAMAccountName | " + Name, Phone.Do(app, "\"Attributes\""));
            Dc.Remove(Dn);
        }

        [Fact]
        public void DeletingAGroupAsksAndSendsTheDeleteToTheDirectory()
        {
            var app = OpenGroup();

            // Cancel closes the question with no dialog. The button that confirms the delete is
            // the one labeled Warning.
            Phone.Do(app, "\"Menu\"", "\"Delete\"", "\"Cancel\"");
            Assert.Empty(Platform.Dialogs);
            Phone.Do(app, "\"Menu\"", "\"Delete\"", "\"Warning\"");

            // The detail's DN is read under a hidden attribute name: the directory answers the empty DN.
            Assert.Contains("(32)", Assert.Single(Platform.Dialogs).Message);
            Assert.NotNull(Dc.Read(Dn, "cn"));
            Dc.Remove(Dn);
        }

        [Fact]
        public void MovingAGroupSearchesTheTargetOusAndSendsTheMove()
        {
            var ou = "OU=Move" + Name + "," + Dc.BaseDn;
            var app = OpenGroup();
            Dc.Add(ou, "objectClass=organizationalUnit");

            Phone.Do(app, "\"Menu\"", "\"Move\"", "\"Search organizational units\" Move" + Name);
            Phone.Do(app, "\"(button) Move\"");

            // The move ends in exactly one dialog whose message holds (2). Both the group and the
            // target OU are then removed.
            Assert.Contains("(2)", Assert.Single(Platform.Dialogs).Message);
            Dc.Remove(Dn, ou);
        }

        /// <summary>
        /// The empty purchase hides the members tab's Add, and "androidPlanOne" shows it.
        /// </summary>
        [Theory]
        [InlineData("", false)]
        [InlineData("androidPlanOne", true)]
        public void MembersCanBeAddedOnlyOnceBought(string purchase, bool open)
        {
            var app = OpenGroup(purchase);

            var screen = Phone.Do(app, "\"Members\"");

            Assert.Contains("No members found", screen);
            Assert.Equal(open, screen.Contains("(toolbar) Add"));
            if (open)
            {
                // Searching the candidates for the group's own name finds none, so the
                // empty-result text appears.
                Assert.Contains("No records found", Phone.Do(app, "\"Add\"", "\"Search\" " + Name));
                // An add or a removal that fails before it reaches the directory says so.
                ((AddRemoveGroupPage)Phone.Top(app)).OnAdd(new Button(), EventArgs.Empty);
                ((AddRemoveGroupPage)Phone.Top(app)).OnDelete(new Button(), EventArgs.Empty);
                // Settling lets both handlers finish before the dialogs are counted. Each failed
                // action leaves one dialog, two in all.
                Platform.Settle(app);
                Assert.Equal(2, Platform.Dialogs.Count);
            }
            Dc.Remove(Dn);
        }

        /// <summary>
        /// "androidPlanOne" opens members but not parent groups. Only "purchased" shows the Add on
        /// the Member of tab and hides the premium notice.
        /// </summary>
        [Theory]
        [InlineData("androidPlanOne", false)]
        [InlineData("purchased", true)]
        public void ParentGroupsCanBeAddedOnlyWithTheMemberOfPurchase(string purchase, bool open)
        {
            var app = OpenGroup(purchase);

            var screen = Phone.Do(app, "\"Member of\"");

            Assert.Contains("No groups found", screen);
            Assert.Equal(!open, screen.Contains("Premium version required"));
            Assert.Equal(open, screen.Contains("(toolbar) Add"));
            if (open) Assert.Contains("No groups found to add", Phone.Do(app, "\"Add\"", "\"search\" " + Name));
            Dc.Remove(Dn);
        }

        /// <summary>
        /// The rows cover an empty GroupType and each scope name the group detail can carry. Both
        /// option searches must answer every one.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("Global")]
        [InlineData("Universal")]
        [InlineData("DomainLocal")]
        [InlineData("DomainLocalSec")]
        public void CandidateSearchesForEveryGroupTypeAreFiltersTheDirectoryTakes(string type)
        {
            Phone.SignedIn();
            // Only GroupType is set on the detail, so the candidate filters are built from the
            // type and the search text alone.
            var group = new GroupDetailModel { GroupType = type };

            // Empty search text matches any name. A non-empty result shows the directory accepted
            // the filter built for this type.
            Assert.NotEmpty(DataServices.LdapGroupService.GetAddRemoveGroupOptions("", group));
            Assert.NotEmpty(DataServices.LdapGroupService.GetAddRemoveGroupOptionsAlt("", group));
            // The search text matches names.
            Assert.Empty(DataServices.LdapGroupService.GetAddRemoveGroupOptions("NoSuchName", group));
            Assert.Empty(DataServices.LdapGroupService.GetAddRemoveGroupOptionsAlt("NoSuchName", group));
        }
    }
}
