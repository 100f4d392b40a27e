using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using branoza.Models.Groups;
using DataServices;
using Xamarin.Forms;

namespace GroupMemberEditing
{
    /// <summary>
    /// Collects groups that can be added as members of Group and publishes them for display.
    /// SearchCommand passes its string parameter to Search, which calls SearchGroupMembers. That
    /// method reads Group's current members and details from LdapGroupService, fetches candidates
    /// matching the query, drops the group itself and any candidate already a member, then sets
    /// Groups and HasNoRecords. Group must be set before a search runs, since its SamAccountName is
    /// read unguarded.
    /// </summary>
    internal class GroupMemberEditorViewModel : INotifyPropertyChanged
    {
        private List<AddRemoveGroupModel> _groups;
        private GroupModel _group;
        private bool _hasNoRecords;
        private ICommand _searchCommand;
        public GroupMemberEditorViewModel()
        {
            SearchCommand = new Command<string>(Search);
        }
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        public List<AddRemoveGroupModel> Groups { get { return _groups; } set { _groups = value; PropertyChanged(this, new PropertyChangedEventArgs(nameof(Groups))); } }
        public GroupModel Group { get { return _group; } set { _group = value; PropertyChanged(this, new PropertyChangedEventArgs(nameof(Group))); } }
        public bool HasNoRecords { get { return _hasNoRecords; } set { _hasNoRecords = value; PropertyChanged(this, new PropertyChangedEventArgs(nameof(HasNoRecords))); } }
        public ICommand SearchCommand { get { return _searchCommand; } protected set { _searchCommand = value; } }
        public void Search(string query)
        {
            SearchGroupMembers(query);
        }
        public void SearchGroupMembers(string query)
        {
            // Members are fetched before candidates so each candidate can be checked against them
            // below.
            var members = LdapGroupService.GetGroupMembers(Group.SamAccountName);
            var group = LdapGroupService.GetGroupDetail(Group.SamAccountName);
            var groups = LdapGroupService.GetAddRemoveGroupOptions(query, group);
            // Removes the group itself by distinguished name so it is never offered as its own
            // member.
            groups = groups.Where(g => g.DistinguishedName != group.DistinguishedName).ToList();

            foreach (var item in groups)
            {
                // With no member list, or an empty one, every candidate is addable.
                if (members != null && members.Count > 0)
                {
                    // Membership is matched by DistinguishedName. Example: members {A, B},
                    // candidates {A, C} gives A AllowToAdd false and C true, so only C remains.
                    var alreadyMemberOfGroup = members.Any(x => x.DistinguishedName == item.DistinguishedName);
                    item.AllowToAdd = !alreadyMemberOfGroup;
                }
                else
                {
                    item.AllowToAdd = true;
                }
            }

            groups = groups.Where(g => g.AllowToAdd).ToList();

            Groups = groups;
            // True when the filtered list is empty, e.g. when every candidate was already a
            // member.
            HasNoRecords = Groups == null || Groups.Count == 0;
        }
    }
}
