/*
 * Holds one report entry's name, image, type, subtype, selection mode and six numbered text
 * fields, all as plain settable strings.
 */
namespace branoza.Models.Reports
{
    public class ReportListModel
    {
        public string Name { get; set; }
        public string Image { get; set; }
        public string Type { get; set; }
        public string SubType { get; set; }
        public string SelectionMode { get; set; }
        /// <summary>
        /// The six numbered fields are independent strings with no validation, so any of them may
        /// stay null.
        /// </summary>
        public string rep_field1 { get; set; }
        public string rep_field2 { get; set; }
        public string rep_field3 { get; set; }
        public string rep_field4 { get; set; }
        public string rep_field5 { get; set; }
        public string rep_field6 { get; set; }
    }
}
