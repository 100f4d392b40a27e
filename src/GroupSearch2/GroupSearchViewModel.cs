/*
 * Searches groups by a text string and exposes the results for binding. The bound SearchCommand
 * passes its parameter to ExecuteSearch, which calls RunSearch. RunSearch shows a loading dialog,
 * queries LdapGroupService, stores the results in Groups, sets HasNoRecords from them and hides
 * the dialog. The whole search runs synchronously on the caller's thread.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Acr.UserDialogs;
using DataServices;
using branoza.Models.Groups;
using Xamarin.Forms;

namespace GroupSearch2
{
    internal class GroupSearchViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The empty default handler lets the setters raise the event without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        List<GroupModel> _groups;

        public List<GroupModel> Groups
        {
            get => _groups;
            set
            {
                _groups = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Groups)));
            }
        }

        #region Binding Properties

        /// <summary>
        /// Unlike Groups, this flag is set only by RunSearch, not by the Groups setter. Assigning
        /// Groups directly leaves it unchanged.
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

        public ICommand SearchCommand { get; protected set; }
        public GroupSearchViewModel()
        {
            // Command<string> hands the command parameter, the search text, to ExecuteSearch.
            SearchCommand = new Command<string>(ExecuteSearch);
        }

        public void ExecuteSearch(string searchString)
        {
            RunSearch(searchString);
        }

        public void RunSearch(string searchString)
        {
            UserDialogs.Instance.ShowLoading();
            // Assigning Groups raises its change notification before HasNoRecords is updated.
            Groups = LdapGroupService.SearchGroups(searchString);
            // A null result or a list with 0 items sets the flag to true.
            HasNoRecords = Groups == null || Groups.Count == 0;
            UserDialogs.Instance.HideLoading();
        }

    }
}
