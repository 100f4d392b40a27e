/*
 * Searches organizational units by text and exposes the move targets for binding. The bound
 * SearchOUCommand passes its string parameter to ExecuteSearchOU, which calls RunSearchOU.
 * RunSearchOU asks DirectoryService for matching move targets, stores them in OrganizationalUnits,
 * and then sets HasNoRecords. A Group property is also held for binding and is assigned from
 * outside. The search itself never reads or changes Group. No loading indicator is shown, and the
 * call runs synchronously on the caller's thread.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using ActiveDirectoryClient;
using branoza.Models;
using branoza.Models.Groups;
using Xamarin.Forms;

namespace OrganizationalUnitSearch
{
    internal class OrganizationalUnitViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The empty default handler lets the setters raise the event without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        #region Binding Properties
        /// <summary>
        /// This is the backing field for Group. Its notification goes out under the name Group.
        /// </summary>
        GroupModel group;

        List<MoveModel> _ou;

        public List<MoveModel> OrganizationalUnits
        {
            get => _ou;
            set
            {
                _ou = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(OrganizationalUnits)));
            }
        }
        public GroupModel Group
        {
            get => group;
            set
            {
                group = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Group)));
            }
        }

        /// <summary>
        /// This flag is set only by RunSearchOU. Assigning OrganizationalUnits directly does not
        /// update it.
        /// </summary>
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

        #endregion

        public ICommand SearchOUCommand { get; protected set; }
        public OrganizationalUnitViewModel()
        {
            // Command<string> hands the command parameter, the search text, to ExecuteSearchOU.
            SearchOUCommand = new Command<string>(ExecuteSearchOU);
        }

        public void ExecuteSearchOU(string searchString)
        {
            RunSearchOU(searchString);
        }

        public void RunSearchOU(string searchString)
        {
            var ou = DirectoryService.GetMoveTargets(searchString);
           // This assignment raises the OrganizationalUnits change before HasNoRecords is
           // recomputed.
           OrganizationalUnits = ou;
           // A null result or a list with 0 items sets the flag to true.
           HasNoRecords = OrganizationalUnits == null || OrganizationalUnits.Count == 0;
        }
    }
}
