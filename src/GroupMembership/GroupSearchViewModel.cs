/*
 * Finds groups that the chosen Group could join. A search reloads GroupDetail for Group from
 * LdapGroupService, then either stops with an empty list and a distribution-group message or
 * fetches candidates for the query, removes the group itself and any candidate whose Members
 * already hold this group's distinguished name. Groups, HasNoRecordsMessage and HasNoRecords are
 * set on every search so the view can show either results or the reason there are none.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using branoza.Models.Groups;
using DataServices;
using Xamarin.Forms;

namespace GroupMembership
{
    /// <summary>
    /// Lists groups the chosen group (Group) can be added to, filtered by the search query; a
    /// "Distribution Group" type yields no candidates.
    /// </summary>
    internal class GroupSearchViewModel : INotifyPropertyChanged
    {
        private List<AddRemoveGroupModel> _groups;
        private GroupModel _group;
        private GroupDetailModel _groupDetail;
        private bool _hasNoRecords;
        private string _hasNoRecordsMessage;
        private ICommand _searchCommand;
        public GroupSearchViewModel()
        {
            // The command's string parameter is the search query handed to Search.
            SearchCommand = new Command<string>(Search);
        }
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        public List<AddRemoveGroupModel> Groups { get { return _groups; } set { _groups = value; PropertyChanged(this, new PropertyChangedEventArgs(nameof(Groups))); } }
        public GroupModel Group { get { return _group; } set { _group = value; PropertyChanged(this, new PropertyChangedEventArgs(nameof(Group))); } }
        public GroupDetailModel GroupDetail { get { return _groupDetail; } set { _groupDetail = value; PropertyChanged(this, new PropertyChangedEventArgs(nameof(GroupDetail))); } }
        public bool HasNoRecords { get { return _hasNoRecords; } set { _hasNoRecords = value; PropertyChanged(this, new PropertyChangedEventArgs(nameof(HasNoRecords))); } }
        public string HasNoRecordsMessage { get { return _hasNoRecordsMessage; } set { _hasNoRecordsMessage = value; PropertyChanged(this, new PropertyChangedEventArgs(nameof(HasNoRecordsMessage))); } }
        public ICommand SearchCommand { get { return _searchCommand; } protected set { _searchCommand = value; } }
        public void Search(string query)
        {
            SearchGroups(query);
        }
        public void SearchGroups(string query)
        {
            // Reloaded on each search, so GroupDetail reflects the directory at search time; Group
            // must already be set.
            GroupDetail = LdapGroupService.GetGroupDetail(Group.SamAccountName);

            // Default message, replaced only in the distribution branch below.
            HasNoRecordsMessage = "No groups found to add";
            // Exact, case-sensitive comparison with the type text.
            if (GroupDetail.GroupType != "Distribution Group")
            {
                var groups = LdapGroupService.GetAddRemoveGroupOptionsAlt(query, GroupDetail);
                groups = groups.Where(g => g.DistinguishedName != GroupDetail.DistinguishedName).ToList();

                foreach (var item in groups)
                {
                    // Unlike the member editor, this checks each candidate's own Members list for
                    // the chosen group rather than the chosen group's members.
                    if (item.Members != null && item.Members.Count > 0)
                    {
                        // Members hold distinguished-name strings. Example: candidate X with
                        // Members {this group's DN} gets AllowToAdd false and is dropped on the
                        // next filter.
                        var alreadyMemberOfGroup = item.Members.Any(x => x == GroupDetail.DistinguishedName);
                        item.AllowToAdd = !alreadyMemberOfGroup;
                    }
                    else
                    {
                        item.AllowToAdd = true;
                    }
                }

                groups = groups.Where(g => g.AllowToAdd).ToList();

                Groups = groups;
            }
            else
            {
                HasNoRecordsMessage = "You can't add this group because it is a Distribution group";
                // An empty list rather than null keeps the count check below working and makes
                // HasNoRecords true.
                Groups = new List<AddRemoveGroupModel>();
            }
            // Runs after both branches, so the flag always matches the list just assigned.
            HasNoRecords = Groups == null || Groups.Count == 0;
        }
    }
}
