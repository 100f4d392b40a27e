/*
 * Holds a group's summary values: name, distinguished name, member count as text, description and
 * SamAccountName, all settable strings.
 */
namespace branoza.Models.Groups
{
    public class GroupModel
    {
        #region  Public Properties

        public string Name { get; set; }
        public string DistinguishedName { get; set; }
        public string NoOfMembers { get; set; }
        public string Description { get; set; }
        public string SamAccountName { get; set; }
        #endregion
    }
}
