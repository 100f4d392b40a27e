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
            // The catalogue is rebuilt on every call, so each caller gets fresh model instances
            // and the localized Resource strings are read at call time, following the current
            // culture. Order within the initializer is the order shown to the user after
            // filtering.
            var viewTypes = new List<ReportListModel>()
            {
                new ReportListModel() {Name= Resource.HistoryReport, Type ="RESULT",SubType = "DetailedResultsForTaskCriteriaCommand", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting05 },
                new ReportListModel() {Name= Resource.WorkweekAccumulatedReport, Type ="RESULT",SubType= "AccumulatedResultsForWorkweekCriteriaCommand", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting05 },
                new ReportListModel() {Name= Resource.WorkweekAccumulatedByCDGReport, Type ="RESULT",SubType= "AccumulatedResultsByAgencyForWorkweekCriteriaCommand", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting07 },


                new ReportListModel() {Name= Resource.AttendanceReportByAgency, Type ="RESULT",SubType="ResultsByAgencyForTaskCriteriaCommand", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting07 },
                new ReportListModel() {Name= Resource.ExceptionReport, Type ="RESULT",SubType="ExceptionsForTaskCriteriaCommand", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting07 },
                new ReportListModel() {Name= Resource.ExceptionReportByCDG, Type ="RESULT",SubType="ExceptionsByAgencyForTaskCriteriaCommand", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                
                new ReportListModel() {Name= Resource.AttendanceReport + " ("+ Resource.TimeSpanV + " "+ Resource.Month +")"+" ("+ Resource.Bundling +" " + Resource.Weekday +")", Type ="RESULT",SubType = "ResultsByProviderForBundling", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= Resource.AttendanceReport + " ("+ Resource.TimeSpanV + " "+ Resource.Month +")"+" ("+ Resource.Bundling +" " + Resource.Weekend +")", Type ="RESULT",SubType = "REPORT_COMMAND_08", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= Resource.AttendanceAndTaskReport, Type ="RESULT",SubType="AttendanceForTaskCriteriaCommand", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "REPORT_NAME_10", Type ="RESULT",SubType = "ProviderSiteSummaryCommand", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= Resource.ReportingAccountabilityProviderReport, Type ="REPORT_TYPE_2",SubType="ReportingAccountabilityProviderReportCommand", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting07 },
                new ReportListModel() {Name= Resource.ProviderAttendanceAccountabilityReport, Type ="REPORT_TYPE_2",SubType="ProviderAttendanceAccountabilityReportCommand", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "REPORT_NAME_13", Type ="REPORT_TYPE_2",SubType = "REPORT_COMMAND_13", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "REPORT_NAME_14", Type ="REPORT_TYPE_3",SubType = "REPORT_COMMAND_14", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting07 },
                new ReportListModel() {Name= "REPORT_NAME_15", Type ="REPORT_TYPE_3",SubType = "REPORT_COMMAND_15", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "REPORT_NAME_16", Type ="REPORT_TYPE_3",SubType = "REPORT_COMMAND_16", SelectionMode = Resource.WeekMonthSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "REPORT_NAME_17", Type ="REPORT_TYPE_4",SubType = "REPORT_COMMAND_17", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting07 },
                new ReportListModel() {Name= "REPORT_NAME_18", Type ="REPORT_TYPE_4",SubType = "REPORT_COMMAND_18", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "REPORT_NAME_19", Type ="REPORT_TYPE_4",SubType = "REPORT_COMMAND_19", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "REPORT_NAME_20", Type ="REPORT_TYPE_4",SubType = "REPORT_COMMAND_20", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "REPORT_NAME_21", Type ="REPORT_TYPE_4",SubType = "REPORT_COMMAND_21", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "REPORT_NAME_22", Type ="REPORT_TYPE_4",SubType = "REPORT_COMMAND_22", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "REPORT_NAME_23", Type ="REPORT_TYPE_4",SubType = "REPORT_COMMAND_23", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "REPORT_NAME_24", Type ="REPORT_TYPE_4",SubType = "REPORT_COMMAND_24", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
                new ReportListModel() {Name= "REPORT_NAME_25", Type ="REPORT_TYPE_4",SubType = "REPORT_COMMAND_25", SelectionMode = Resource.WorkWeekSelect, Image = AppConfig.Setting06 },
            };
            // Only entries whose Type equals the argument exactly are returned, compared ordinally
            // and case-sensitively. An unknown or null type yields an empty list, never null. With
            // "RESULT" the first ten entries come back in catalogue order; "REPORT_TYPE_4" yields
            // nine.
            var returntypes = viewTypes.Where(r => r.Type == type).ToList();
            return returntypes;
        }


    }
}
