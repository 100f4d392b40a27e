/*
 * Carries a group's name, distinguished name, member list and two boolean flags as plain settable
 * properties.
 */
using System.Collections.Generic;

namespace branoza.Models.Groups
{
    public class AddRemoveGroupModel
    {
        public string Name { get; set; }
        public string DistinguishedName { get; set; }
        public bool AllowToAdd { get; set; }
        public bool AllowToDelete { get; set; }
        public List<string> Members { get; set; }
    }
}
