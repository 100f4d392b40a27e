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
    /// Holds the report kinds offered for one category and filters the fixed catalogue by that
    /// category's Type string.
    /// </summary>
    class ReportListViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Initialised with an empty handler so PropertyChanged can be raised without a null check
        /// even when no view is bound.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        List<ReportListModel> _ReportList;

        public ReportListViewModel()
        {
            // Assigning through the property raises the change notification, so a view bound
            // before construction completes still sees an empty list rather than null.
            ReportList = new List<ReportListModel>();
        }

        public List<ReportListModel> ReportList

        {
            get
            {
                return _ReportList;
            }
            set
            {
                _ReportList = value;
                // Only reassigning the list notifies the view. Adding or removing items on the
                // existing List raises nothing, so callers must assign a new list to refresh the
                // display.
                PropertyChanged(this, new PropertyChangedEventArgs("ReportList"));
            }
        }


        public List<ReportListModel> FilterReports(string type)
        {
            // The catalogue is rebuilt on every call, so each caller gets fresh model instances.
            // Each SubType is one the report page runs, listed under the tab of its kind. Order
            // within the initializer is the order shown to the user after filtering.
            var viewTypes = new List<ReportListModel>()
            {
                new ReportListModel() {Name= "Locked users", Type ="userReportList",SubType = "lockedUsers", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting05 },
                new ReportListModel() {Name= "Passwords that never expire", Type ="userReportList",SubType = "passwordsThatNeverExpire", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting05 },
                new ReportListModel() {Name= "Not logged on in the past 30 days", Type ="userReportList",SubType = "notLoggedOnInThePast30Days", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting07 },
                new ReportListModel() {Name= "Not logged on in the past 180 days", Type ="userReportList",SubType = "notLoggedOnInThePast180Days", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting07 },
                new ReportListModel() {Name= "Never logged on", Type ="userReportList",SubType = "neverLoggedOn", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting07 },
                new ReportListModel() {Name= "Expired passwords", Type ="userReportList",SubType = "passwordsExpired", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Passwords expiring next week", Type ="userReportList",SubType = "passwordExpiryInNextWeek", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Passwords expiring in the next two weeks", Type ="userReportList",SubType = "passwordExpiryInNextTwoWeeks", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Disabled accounts", Type ="userReportList",SubType = "disabledAccounts", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Inactive users", Type ="userReportList",SubType = "inactiveUsers", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Users who cannot change their password", Type ="userReportList",SubType = "usersWhoCantChangePasswords", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting07 },
                new ReportListModel() {Name= "Guessed password check", Type ="userReportList",SubType = "guessedPasswordCheck", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "New groups", Type ="groupReportList",SubType = "newGroupsCreated", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Deleted groups", Type ="groupReportList",SubType = "deletedGroups", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting07 },
                new ReportListModel() {Name= "Modified groups", Type ="groupReportList",SubType = "groupsModified", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Groups with more than N members", Type ="groupReportList",SubType = "groupsWithMoreThanNMembers", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Groups that are not empty", Type ="groupReportList",SubType = "notEmptyGroups", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting07 },
                new ReportListModel() {Name= "Group exclusions", Type ="groupReportList",SubType = "groupExclusions", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Groups with nested members", Type ="groupReportList",SubType = "groupsWithNestedMembers", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Groups with contacts", Type ="groupReportList",SubType = "groupsWithContacts", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Groups with computers", Type ="groupReportList",SubType = "groupsWithComputers", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Groups with users", Type ="groupReportList",SubType = "groupsWithUsers", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Distribution groups", Type ="groupReportList",SubType = "distributionGroups", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Security groups", Type ="groupReportList",SubType = "securityGroups", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "Security groups not auto-tagged", Type ="groupReportList",SubType = "securityGroupsIsmktNonAutotag", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
            };
            // Only entries whose Type equals the argument exactly are returned, compared ordinally
            // and case-sensitively. An unknown or null type yields an empty list, never null. With
            // "userReportList" the first twelve entries come back in catalogue order;
            // "groupReportList" yields thirteen.
            var returntypes = viewTypes.Where(r => r.Type == type).ToList();
            return returntypes;
        }


    }
}
