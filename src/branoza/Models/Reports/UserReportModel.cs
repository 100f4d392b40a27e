/*
 * Holds one report row as settable strings: Name and SAMAccountName, their matching Data fields,
 * and seven generic rep_field slots. ReportListLockedModel adds nothing, so it carries exactly the
 * same fields under a separate type.
 */
namespace branoza.Models.Reports
{
    public class UserReportModel
    {
        #region Public Properties
        public string Name { get; set; }
        public string SAMAccountName { get; set; }
        public string NameData { get; set; }
        public string SAMAccountNameData { get; set; }
        public string rep_field1 { get; set; }
        public string rep_field2 { get; set; }
        public string rep_field3 { get; set; }
        public string rep_field4 { get; set; }
        public string rep_field5 { get; set; }
        public string rep_field6 { get; set; }
        public string rep_field7 { get; set; }
        #endregion
    }

    public class ReportListLockedModel
        : UserReportModel
    {

    }
}
