/*
 * Backs a view that searches for organizational units. SearchOUCommand passes the view's search
 * text through OnSearchOu to SearchOu, which fetches results from DirectoryService.GetMoveTargets,
 * stores them in OU and then sets HasNoRecords. Each property setter raises PropertyChanged, so a
 * bound view refreshes after every search. The search never sets OUDetail, which is a separate
 * bindable slot.
 */
using branoza.Models;
using branoza.Models.OrganizationalUnit;
using ActiveDirectoryClient;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace OrganizationalUnits.Move
{
    class MoveOuViewModel : INotifyPropertyChanged
    {

        #region NotificationHandler
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };
        #endregion
        #region events

        public ICommand SearchOUCommand { get; protected set; }
        #endregion
        #region Constructor


        public MoveOuViewModel()
        {

           
            // Command<string> hands the command parameter to OnSearchOu as the search key.
            SearchOUCommand = new Command<string>(OnSearchOu);
        }
        #endregion
        #region Properties
        private List<MoveModel> ous;
        public List<MoveModel> OU
        {
            get
            {
                return ous;
            }
            set
            {
                ous = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(OU)));
            }
        }
        private OusModel oudetail;
        public OusModel OUDetail
        {
            get
            {
                return oudetail;
            }
            set
            {
                oudetail = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(OUDetail)));
            }
        }
        private bool noRecords;
        public bool HasNoRecords
        {
            get
            {
                return noRecords;
            }
            set
            {
                noRecords = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(HasNoRecords)));
            }
        }
        #endregion

        #region methods
        public void OnSearchOu( string key)
        {
            SearchOu(key);
        }
        public void SearchOu(string key)
        {
            OU = DirectoryService.GetMoveTargets(key);
            // Reads OU back after its setter has run, so both a null result and an empty list set
            // HasNoRecords to true. The OU notification fires before the HasNoRecords one.
            HasNoRecords = OU == null || OU.Count == 0;
        }
        #endregion
    }
}
