/*
 * Data record with two names, a member list and two boolean flags.
 */
using System.Collections.Generic;

namespace branoza.Models
{
    public class GroupsModel
    {
        public string Name { get; set; }
        public string DistinguishedName { get; set; }
        /// <summary>
        /// Member starts null, so callers must assign a list before adding entries.
        /// </summary>
        public List<string> Member { get; set; }
        public bool AllowToAdd { get; set; }
        public bool AllowToDelete { get; set; }
    }
}
