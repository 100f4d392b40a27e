/*
 * Backs an organizational unit search view. SearchCommand forwards its string parameter through
 * OnSearch to Search, which loads matches from OrganizationalUnitService.GetOrganizationalUnits
 * into OUs and then sets HasNoRecords. Each setter raises PropertyChanged, so a bound list and its
 * empty-state indicator update after every search.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using branoza.Models.OrganizationalUnit;
using DirectoryData;
using Xamarin.Forms;

namespace OrganizationalUnits.Search
{
    class OuListViewModel : INotifyPropertyChanged
    {

        #region NotificationHandler
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };
        #endregion
        #region Constructors


        public OuListViewModel()
        {
            SearchCommand = new Command<string>(OnSearch);
        }
        #endregion
        #region Properties
        private List<OusModel> oUs;
        public List<OusModel> OUs
        {
            get
            {
                return oUs;
            }
            set
            {
                oUs = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(OUs)));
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

        #region Methods
        public ICommand SearchCommand { get; protected set; }
        public void OnSearch(string key)
        {
            Search(key);
        }
        public void Search(string key)
        {
            OUs = OrganizationalUnitService.GetOrganizationalUnits(key);
            // A null result counts the same as an empty list, so zero matches or null both set
            // HasNoRecords to true. OUs must be assigned first, because this line reads it.
            HasNoRecords = OUs == null || OUs.Count == 0;
        }
        #endregion
    }
}
