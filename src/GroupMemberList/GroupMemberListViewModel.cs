/*
 * Holds a group's member list for a bound view, together with a flag that says whether that list
 * is empty. Assigning Members recomputes the flag, so the two stay in step. Callers never need to
 * set HasNoRecords themselves.
 */
using System.Collections.Generic;
using System.ComponentModel;
using branoza.Models.Groups;

namespace GroupMemberList
{
    internal class GroupMemberListViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The empty default handler lets the setters raise the event before any view subscribes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        List<GroupMemberModel> _members;
        public List<GroupMemberModel> Members
        {
            get => _members;
            set
            {
                _members = value;
                // HasNoRecords is updated, and its change raised, before the Members change. For
                // example, a null list or a list with 0 items gives true, and 3 items gives false.
                HasNoRecords = Members == null || Members.Count == 0;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Members)));
            }
        }

        bool _hasNoRecords;
        public bool HasNoRecords
        {
            get => _hasNoRecords;
            set
            {
                _hasNoRecords = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(HasNoRecords)));
            }
        }
    }
}
