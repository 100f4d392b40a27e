/*
 * Supplies the report-list page with the catalogue of runnable reports, narrowed to one kind.
 * FilterReports builds the full catalogue on each call and returns the entries whose Type matches
 * the requested tab. The caller then stores that result in ReportList, whose setter is the only
 * place that raises a change notification. Nothing here reads ReportList back, so filtering and
 * display stay separate steps.
 */
using branoza.Models.Reports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Xamarin.Forms;
using branoza.ResxFiles;
using Configuration;

namespace Reporting.ViewModels
{
    /// <summary>
    /// Keeps no state besides the current list, so one instance can serve every tab by reassigning
    /// ReportList with a fresh FilterReports result.
    /// </summary>
    class ReportListViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Initialised to an empty delegate so the setter can invoke it without a null check when
        /// no view has subscribed yet.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        List<ReportListModel> _ReportList;

        /// <summary>
        /// Assigns through the property so a bound view sees an empty, non-null list before any
        /// filter is applied.
        /// </summary>
        public ReportListViewModel()
        {
            ReportList = new List<ReportListModel>();
        }

        /// <summary>
        /// A plain List raises no collection events, so adding to or removing from the current list
        /// leaves the view stale. Assign a whole new list to refresh it.
        /// </summary>
        public List<ReportListModel> ReportList

        {
            get
            {
                return _ReportList;
            }
            set
            {
                _ReportList = value;
                // The event name is a literal and must match the property name, or bindings to
                // ReportList will not update.
                PropertyChanged(this, new PropertyChangedEventArgs("ReportList"));
            }
        }


        /// <summary>
        /// Returns a new list and leaves ReportList untouched. The match is exact and
        /// case-sensitive on the argument, since only the entry's Type is lowercased:
        /// "userReportList" matches, while "UserReportList" or "user" yields nothing. Each entry's
        /// Name is fixed English text, its SelectionMode comes from the resource file, and its
        /// Image comes from AppConfig. Every entry uses either WeekMonthSelect or WorkWeekSelect.
        /// </summary>
        public List<ReportListModel> FilterReports(string type)
        {
            // The catalogue is rebuilt on every call, so each caller gets fresh model instances.
            // Each SubType is one the report page runs, listed under the tab of its kind. Order
            // within the initializer is the order shown to the user after filtering.
            var viewTypes = new List<ReportListModel>()
            {
                new ReportListModel() {Name= "Locked users", Type ="User",SubType = "lockedUsers", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting05 },
                new ReportListModel() {Name= "Passwords that never expire", Type ="User",SubType = "passwordsThatNeverExpire", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting05 },
                new ReportListModel() {Name= "Not logged on in the past 30 days", Type ="User",SubType = "notLoggedOnInThePast30Days", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting07 },
                new ReportListModel() {Name= "Not logged on in the past 180 days", Type ="User",SubType = "notLoggedOnInThePast180Days", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting07 },
                new ReportListModel() {Name= "Never logged on", Type ="User",SubType = "neverLoggedOn", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting07 },
                new ReportListModel() {Name= "Expired passwords", Type ="User",SubType = "passwordsExpired", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Passwords expiring next week", Type ="User",SubType = "passwordExpiryInNextWeek", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Passwords expiring in the next two weeks", Type ="User",SubType = "passwordExpiryInNextTwoWeeks", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Disabled accounts", Type ="User",SubType = "disabledAccounts", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Inactive users", Type ="User",SubType = "inactiveUsers", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Users who cannot change their password", Type ="User",SubType = "usersWhoCantChangePasswords", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting07 },
                new ReportListModel() {Name= "Guessed password check", Type ="User",SubType = "guessedPasswordCheck", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "New groups", Type ="Group",SubType = "newGroupsCreated", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Deleted groups", Type ="Group",SubType = "deletedGroups", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting07 },
                new ReportListModel() {Name= "Modified groups", Type ="Group",SubType = "groupsModified", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Groups with more than N members", Type ="Group",SubType = "groupsWithMoreThanNMembers", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Groups that are not empty", Type ="Group",SubType = "notEmptyGroups", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting07 },
                new ReportListModel() {Name= "Group exclusions", Type ="Group",SubType = "groupExclusions", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Groups with nested members", Type ="Group",SubType = "groupsWithNestedMembers", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Groups with contacts", Type ="Group",SubType = "groupsWithContacts", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Groups with computers", Type ="Group",SubType = "groupsWithComputers", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Groups with users", Type ="Group",SubType = "groupsWithUsers", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Distribution groups", Type ="Group",SubType = "distributionGroups", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Security groups", Type ="Group",SubType = "securityGroups", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Security groups not auto-tagged", Type ="Group",SubType = "securityGroupsIsmktNonAutotag", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
            };
            // Type is the kind whose detail page a result opens; a tab asks for its kind's list by
            // name ("userReportList" for "User"). An unknown or null type yields an empty list,
            // never null. "userReportList" gives the first twelve entries in catalogue order;
            // "groupReportList" yields thirteen.
            var returntypes = viewTypes.Where(r => r.Type.ToLowerInvariant() + "ReportList" == type).ToList();
            // The result is a separate list built by ToList, so a caller may sort or trim it
            // without affecting later calls. An empty result still binds as an empty list.
            return returntypes;
        }


    }
}
