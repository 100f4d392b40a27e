/*
 * Shows the rows of one directory report and opens a detail page for a tapped row. The constructor
 * takes the chosen report, shows a loading indicator and binds a new view model. OnAppearing then
 * matches the report's SubType against a fixed set of keys, runs the matching LdapReportQueries
 * method on a background thread, stores the rows in the view model and hides the indicator. When a
 * row is selected, the report's Type decides whether the row's SAMAccountNameData is looked up as
 * a user, group or computer through DirectoryBrowser. The result is handed to the matching tabbed
 * page. The report passed in stays the same for the life of the page.
 */
using branoza.Models.Reports;
using EMkiNpIcsLgCaKYwkj;
using AdReports;
using branoza.DirectoryBrowsing;
using Acr.UserDialogs;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using branoza.Views.Groups;
using branoza.Views.Computers;

namespace branoza.Views.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserReportPage : ContentPage
    {
        /// <summary>
        /// The report chosen on the previous page. Its Name becomes the title, its SubType picks
        /// the query, and its Type picks which detail page a tapped row opens.
        /// </summary>
        private readonly ReportListModel _report;
        /// <summary>
        /// Created once per page and used as the binding context, so ReportList and HasNoRecords
        /// set here are what the XAML list and empty-state view show.
        /// </summary>
        private readonly UserReportPageViewModel _viewModel;
        public UserReportPage(ReportListModel report)
        {
            InitializeComponent();

            // Only iOS in dark theme gets a black background, and only while the page is being
            // built. A theme change while the page is open is not picked up here.
            if (Device.RuntimePlatform == Device.iOS)
            {
                if(Application.Current.RequestedTheme == OSAppTheme.Dark)
                {
                    this.BackgroundColor = Color.Black;
                }
            }
            // The indicator goes up before the page is even shown. It is hidden in OnAppearing
            // only after a query branch has stored its result.
            UserDialogs.Instance.ShowLoading();
            _report = report;
                       
            _viewModel = new UserReportPageViewModel();
            // Binding is set before the first OnAppearing, so the list is already wired when
            // ReportList is first assigned.
            BindingContext = _viewModel;
            this.Title = _report.Name;            
        }
        /// <summary>
        /// This runs every time the page appears, including on return from a detail page, so the
        /// chosen report is queried again and the list is rebuilt each time. The query runs off the
        /// main thread, so the page and its loading indicator stay drawn meanwhile.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Setting a new placeholder object as the selection means a later tap on the row used
            // before is still a change, so ItemSelected fires again. Setting it also raises
            // ItemSelected itself. The handler opens a page for that event only if the
            // placeholder's NameData is non-null.
            ReportViewList.SelectedItem = new UserReportModel();
            // Cleared before the query so the empty-state view from an earlier visit is not shown
            // while the new rows load.
            _viewModel.HasNoRecords = false;

            // Each SubType test is an ordinal, case-sensitive string compare. All the keys below
            // are distinct, so at most one branch runs even though every test is evaluated. For an
            // unknown SubType no query runs, ReportList keeps its earlier value and HasNoRecords
            // stays false.
            if (_report.SubType == "lockedUsers")
            {
                // Task.Run moves the directory query to the thread pool. The await resumes on the
                // UI context, so the assignment to the bound ReportList happens on the main
                // thread.
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetAllUserReports());

                // A null result and an empty list are treated alike. For example, zero rows or
                // null gives true, and three rows gives false.
                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }

            if (_report.SubType == "passwordsThatNeverExpire")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUsersWithPasswordExpiringThisWeek());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }

            if (_report.SubType == "notLoggedOnInThePast30Days")
            {
                // Every branch follows the same shape: run one query in the background, store its
                // list, set HasNoRecords from null-or-empty, then hide the loading indicator. Only
                // the key and the query method change.
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUsersWithParsedLastLogon());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }

            if (_report.SubType == "notLoggedOnInThePast180Days")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUsersWithLastLogonFiletime());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }

            if (_report.SubType == "neverLoggedOn")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUserReportsByName());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }

            if (_report.SubType == "passwordsExpired")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUsersActiveWithin30Days());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }

            if (_report.SubType == "passwordExpiryInNextWeek")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUsersModifiedInLastWeek());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }

            if (_report.SubType == "passwordExpiryInNextTwoWeeks")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUsersModifiedInLastWeekAlt());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }

            if (_report.SubType == "disabledAccounts")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUsersModifiedSinceWeekBySam());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }

            if (_report.SubType == "inactiveUsers")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUsersModifiedSinceWeekByDate());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }

            if (_report.SubType == "usersWhoCantChangePasswords")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUsersModifiedSinceWeekByName());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }

            if (_report.SubType == "guessedPasswordCheck")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUsersModifiedSinceWeekFiltered());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }

            // Group-style keys such as this one still fill the same ReportList of user report
            // rows. Which detail page a row opens is decided by the report's Type in the selection
            // handler, not by the SubType.
            if (_report.SubType == "newGroupsCreated")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUsersModifiedSinceWeekSimple());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }

            if (_report.SubType == "deletedGroups")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUserReportsByNameOnly());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }
            if (_report.SubType == "groupsModified")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUserReportsBySamOnly());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }
            if (_report.SubType == "groupsWithMoreThanNMembers")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUsersFromSplitDistinguishedName());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }
            if (_report.SubType == "notEmptyGroups")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUsersFromSplitDistinguishedNameCopy());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }
            if (_report.SubType == "groupExclusions")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUsersFromSplitDistinguishedNameAlt());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }
            if (_report.SubType == "groupsWithNestedMembers")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUserStatusReport());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }
            if (_report.SubType == "groupsWithContacts")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.MeasureSearchDuration());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }
            if (_report.SubType == "groupsWithComputers")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUsersFromMultipleOuSearches());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }
            if (_report.SubType == "groupsWithUsers")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUserReportsByContainer());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }
            if (_report.SubType == "distributionGroups")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUserReportsWithConvertedSam());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }
            if (_report.SubType == "securityGroups")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUserReportsWithPasswordAgeDays());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }
            // Last key in the chain. Any SubType not listed above falls through here with no query
            // and no call to HideLoading.
            if (_report.SubType == "securityGroupsIsmktNonAutotag")
            {
                _viewModel.ReportList = await Task.Run(() => LdapReportQueries.GetUserReportsWithPasswordAgeDetails());

                _viewModel.HasNoRecords = _viewModel.ReportList == null || _viewModel.ReportList.Count == 0 ? true : false;
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Raised by the list both for real taps and for the placeholder selection set in
        /// OnAppearing. It opens at most one detail page per event.
        /// </summary>
        private async void ReportViewList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // SelectedItem is null when the selection is cleared. Casting null gives null, which
            // the next check filters out.
            var item = (UserReportModel)e.SelectedItem;
            // Rows are skipped unless NameData is set. The lookup itself uses SAMAccountNameData,
            // which is not checked here.
            if (item != null && item.NameData != null)
            {
                // The three Type checks are separate and use exact string matches, so a Type other
                // than "User", "Group" or "Computer" leaves the page where it is.
                if (_report.Type == "User" )
                {
                    // The account name is looked up synchronously on the UI thread before the page
                    // is built. Whatever FindUser returns is passed straight to the tabbed page.
                    UserTabbedPage tabbedPage = new UserTabbedPage(DirectoryBrowser.FindUser(item.SAMAccountNameData));
                    await Navigation.PushAsync(tabbedPage);
                }
                if(_report.Type == "Group")
                {
                    // Groups are found by the same SAMAccountNameData field as users, through
                    // FindGroup.
                    GroupTabPage tabbedPage = new GroupTabPage(DirectoryBrowser.FindGroup(item.SAMAccountNameData));
                    await Navigation.PushAsync(tabbedPage);
                }
                if(_report.Type == "Computer")
                {
                    // Computers are also found by SAMAccountNameData, through FindComputer.
                    // Returning from the pushed page triggers OnAppearing again, which reruns the
                    // report query.
                    ComputersTabPage tabbedPage = new ComputersTabPage(DirectoryBrowser.FindComputer(item.SAMAccountNameData));
                    await Navigation.PushAsync(tabbedPage);
                }
            }
        }
    }
}
