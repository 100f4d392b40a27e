/*
 * Carries a single Name string, which stays null until assigned.
 */
namespace branoza.Models
{
    public class DirectReportsModel
    {
        public string Name { get; set; }
    }
}
