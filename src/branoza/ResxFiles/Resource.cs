namespace branoza.ResxFiles
{
    /// <summary>
    /// Texts of the report list and the report results.
    /// </summary>
    public static class Resource
    {
        public static string SubmittedReports = "results";
        public static string HistoryReport = "History report";
        public static string WorkweekAccumulatedReport = "Workweek accumulated report";
        public static string WorkweekAccumulatedByCDGReport = "Workweek accumulated report by group";
        public static string AttendanceReportByAgency = "Attendance report by agency";
        public static string ExceptionReport = "Exception report";
        public static string ExceptionReportByCDG = "Exception report by group";
        public static string AttendanceReport = "Attendance report";
        public static string AttendanceAndTaskReport = "Attendance and task report";
        public static string ReportingAccountabilityProviderReport = "Reporting accountability report";
        public static string ProviderAttendanceAccountabilityReport = "Attendance accountability report";
        public static string TimeSpanV = "Time span";
        public static string Month = "month";
        public static string Bundling = "Bundling";
        public static string Weekday = "weekday";
        public static string Weekend = "weekend";
        public static string WeekMonthSelect = "Week or month";
        public static string WorkWeekSelect = "Work week";
    }
}
