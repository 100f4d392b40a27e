/*
 * Builds the grouped, labelled rows for a read-only display of a user's details. Each
 * UserDetailList is one row, and each UserDetailListList is a headed group of rows that can also
 * hold, in MenuItems, the full list of groups. Calling either setMenuItems overload replaces
 * MenuItems with a new collection, raises this class's PropertyChanged event, and then fills it
 * with groups.
 */
using branoza.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoza.Views
{
    /// <summary>
    /// One display row: Title carries the value and Subtitle the label shown for it.
    /// </summary>
    public class UserDetailList
    {
        public UserDetailList() { }
        string _Title;
        public string Title { get { return _Title; } set { _Title = value; } }
        string _Subtitle;
        public string Subtitle { get { return _Subtitle; } set { _Subtitle = value; } }
    }
    /// <summary>
    /// The instance's own items are its rows, while MenuItems is a separate collection of groups
    /// built by setMenuItems.
    /// </summary>
    public class UserDetailListList : ObservableCollection<UserDetailList>
    {
        public String Heading { get; set; }

        /// <summary>
        /// Starting with an empty delegate lets the setter invoke the event without a null check
        /// when nothing is subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        ObservableCollection<UserDetailListList> _MenuItems;
        public ObservableCollection<UserDetailListList> MenuItems
        {
            get { return _MenuItems; }
            set
            {
                // Notification fires only when the collection is reassigned; groups added
                // afterwards are reported through the collection's own CollectionChanged instead.
                _MenuItems = value; PropertyChanged(this, new PropertyChangedEventArgs("MenuItems"));
            }
        }

        public UserDetailListList() : base() { }

        /// <summary>
        /// The base constructor copies the source rows into this group, and the name becomes its
        /// Heading.
        /// </summary>
        public UserDetailListList(string name, IEnumerable<UserDetailList> source)
           : base(source)
        {
            Heading = name;
        }


        /// <summary>
        /// Fills MenuItems with a single "COMPENSATION" group of two rows whose Title and Subtitle
        /// are that same fixed text.
        /// </summary>
        public void setMenuItems()
        {

            MenuItems = new ObservableCollection<UserDetailListList>();
            MenuItems.Add(new UserDetailListList("COMPENSATION", new List<UserDetailList>() {
                new UserDetailList() { Title = "COMPENSATION", Subtitle = "COMPENSATION"},
                new UserDetailList() { Title = "COMPENSATION", Subtitle = "COMPENSATION"}
            }));
        }
        /// <summary>
        /// Produces three groups of 8, 4 and 7 rows, 19 in all. A null ud throws at its first
        /// property read, after MenuItems has already been replaced, so MenuItems is left empty.
        /// </summary>
        public void setMenuItems(UserDetailModel ud)
        {

            MenuItems = new ObservableCollection<UserDetailListList>();
            // Groups are added in display order: name, then organization, then address. Each entry
            // is labelled (Subtitle) with its field's name. A null field on ud still becomes an
            // entry, with a null Title.
            MenuItems.Add(new UserDetailListList("NAME", new List<UserDetailList>() {
                new UserDetailList() { Title = ud.FirstName , Subtitle = "First Name"},
                new UserDetailList() { Title = ud.LastName , Subtitle = "Last Name"},
                new UserDetailList() { Title = ud.Initials , Subtitle = "Initials"},
                new UserDetailList() { Title = ud.DisplayName, Subtitle = "Display Name"},
                new UserDetailList() { Title = ud.Description, Subtitle = "Description"},
                new UserDetailList() { Title = ud.Email, Subtitle = "Email"},
                new UserDetailList() { Title = ud.Mobile, Subtitle = "Mobile"},
                new UserDetailList() { Title = ud.Phone, Subtitle = "Phone"}
            }));
            MenuItems.Add(new UserDetailListList("ORGANIZATION", new List<UserDetailList>() {
                new UserDetailList() { Title = ud.Title, Subtitle = "Title"},
                new UserDetailList() { Title = ud.Department, Subtitle = "Department"},
                new UserDetailList() { Title = ud.Company, Subtitle = "Company"},
                new UserDetailList() { Title = ud.Manager , Subtitle = "Manager"}
            }));
            MenuItems.Add(new UserDetailListList("ADDRESS", new List<UserDetailList>() {
                new UserDetailList() { Title = ud.Office, Subtitle = "Office"},
                new UserDetailList() { Title = ud.Street, Subtitle = "Street"},
                new UserDetailList() { Title = ud.POBox, Subtitle = "P.O. Box"},
                new UserDetailList() { Title = ud.City , Subtitle = "City"},
                new UserDetailList() { Title = ud.State , Subtitle = "State"},
                new UserDetailList() { Title = ud.Country , Subtitle = "Country"},
                new UserDetailList() { Title = ud.Zip , Subtitle = "Zip"}
            }));

        }
    }
}
