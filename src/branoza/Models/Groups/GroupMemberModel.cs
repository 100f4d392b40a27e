/*
 * Pairs a member's name with its distinguished name as two settable strings.
 */
namespace branoza.Models.Groups
{
    public class GroupMemberModel
    {

        #region  Public Properties

        public string Name { get; set; }
        public string DistinguishedName { get; set; }
        #endregion
    }
}
