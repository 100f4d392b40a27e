/*
 * Holds detail fields as plain settable strings plus a Xamarin.Forms image. Unlike
 * GroupDetailModel, it raises no change notifications to bindings.
 */
using Xamarin.Forms;

namespace branoza.Models.OrganizationalUnit
{
    public class OUDetailModel
    {
        public string Name { get; set; }
        public string DistinguishedName { get; set; }
        public string CanonicalName { get; set; }
        public string ManagedBy { get; set; }
        public string Description { get; set; }
        public ImageSource OUImage { get; set; }
    }
}
