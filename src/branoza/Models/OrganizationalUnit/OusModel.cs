/*
 * Holds a name, distinguished name and canonical name as settable strings.
 */
namespace branoza.Models.OrganizationalUnit
{
    public class OusModel
    {
        public string Name { get; set; }
        public string DistinguishedName { get; set; }
        public string CanonicalName { get; set; }
    }
}
