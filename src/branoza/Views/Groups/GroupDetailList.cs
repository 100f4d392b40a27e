/*
 * Prepares display data for a grouped list. A GroupDetailList is one row with a title and
 * subtitle, and a GroupDetailListList is a headed group of such rows. setMenuItems replaces
 * MenuItems with a single group whose heading is empty, filled either with placeholder rows or
 * with fields from a GroupDetailModel. Assigning MenuItems raises PropertyChanged, but the rows'
 * own properties raise no notifications.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace branoza.Views.Groups
{
    public class GroupDetailList
    {
        public GroupDetailList() { }
        string _title;
        public string Title
        {
            set
            {
                _title = value;
            }
            get
            {
                return _title;
            }
        }

        string _subtitle;
        public string Subtitle
        {
            set
            {
                _subtitle = value;
            }
            get
            {
                return _subtitle;
            }
        }
    }

    public class GroupDetailListList : ObservableCollection<GroupDetailList>
    {
        string _heading;
        public string Heading
        {
            set
            {
                _heading = value;
            }
            get
            {
                return _heading;
            }
        }


        /// <summary>
        /// Starts with an empty delegate, so the MenuItems setter can raise the event without a
        /// null check even when nothing has subscribed.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged = delegate { };

        ObservableCollection<GroupDetailListList> _menuItems;

        public ObservableCollection<GroupDetailListList> MenuItems
        {
            get { return _menuItems; }
            set
            {
                _menuItems = value;
                PropertyChanged(this, new PropertyChangedEventArgs("MenuItems"));
            }
        }

        public GroupDetailListList() { }

        /// <summary>
        /// The base constructor fills the collection with the given rows.
        /// </summary>
        public GroupDetailListList(string name, IEnumerable<GroupDetailList> source) : base(source)
        {
            Heading = name;
        }

        public void setMenuItems()
        {
            // Each call builds a new collection rather than editing the old one, so
            // PropertyChanged fires. Both rows use a single space for their title and subtitle.
            this.MenuItems = new ObservableCollection<GroupDetailListList>
             {
                 new GroupDetailListList("",new []{
                     new GroupDetailList{Title=" ",Subtitle=" "},
                     new GroupDetailList{Title=" ",Subtitle=" "},
                 })
             };
        }
        /// <summary>
        /// Produces four rows in fixed order: name, description, email and manager. The name row
        /// has a blank subtitle, and each of the other three has a fixed label. The model's values
        /// are used as they are.
        /// </summary>
        public void setMenuItems(branoza.Models.Groups.GroupDetailModel ud)
        {
            this.MenuItems = new ObservableCollection<GroupDetailListList>
         {

             new GroupDetailListList("",new []{
                 new GroupDetailList{Title=ud.Name,Subtitle=" "},
                 new GroupDetailList{Title=ud.Description,Subtitle="ڈیسکرپشن"},
                 new GroupDetailList{Title=ud.Email,Subtitle="ای میل"},
                 new GroupDetailList{Title=ud.ManagedBy,Subtitle="منیجر کا نام"},

             })
             };
        }
    }
}
