namespace branoza.ResxFiles
{
    /// <summary>
    /// Texts of the report list and the report results.
    /// </summary>
    public static class Resource
    {
        public static string SubmittedReports = "results";
        public static string WeekMonthSelect = "Week or month";
        public static string WorkWeekSelect = "Work week";
    }
}
