/*
 * Turns a ComputerDetailModel into labelled rows grouped under headings for a grouped list.
 * ComputerDetailListList is both one heading's group of rows and, through MenuItems, the holder of
 * all the groups. setMenuItems(detail) fills MenuItems with the groups in display order. The
 * overload without arguments sets it to an empty collection. MenuItems stays null until one of the
 * two is called.
 */
using System.Collections.ObjectModel;
using branoza.Models.Computers;

namespace branoza.Views.Computers
{
    /// <summary>
    /// One row: a label and the computer's value for it, taken from the model as it is, so a null
    /// value stays null.
    /// </summary>
    public class ComputerDetailList
    {
        public string Title { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// One titled group of a computer's details; MenuItems holds the groups shown on the screen.
    /// </summary>
    public class ComputerDetailListList : ObservableCollection<ComputerDetailList>
    {
        public string Heading { get; set; }

        /// <summary>
        /// Each setMenuItems call puts a new collection here in place of the old one rather than
        /// changing the old one.
        /// </summary>
        public ObservableCollection<ComputerDetailListList> MenuItems { get; private set; }

        public ComputerDetailListList() : base() { }

        /// <summary>
        /// base(source) copies the given rows into this collection, and Heading labels the group.
        /// </summary>
        public ComputerDetailListList(string name, IEnumerable<ComputerDetailList> source) : base(source)
        {
            Heading = name;
        }

        public void setMenuItems()
        {
            MenuItems = new ObservableCollection<ComputerDetailListList>();
        }

        /// <summary>
        /// detail must not be null, because every row reads one of its properties. This builds
        /// three groups of 5, 3 and 5 rows (13 rows in all), and the order written here is the
        /// order shown.
        /// </summary>
        public void setMenuItems(ComputerDetailModel detail)
        {
            MenuItems = new ObservableCollection<ComputerDetailListList>
            {
                new ComputerDetailListList("COMPUTER", new List<ComputerDetailList>
                {
                    new ComputerDetailList { Title = "Name", Description = detail.Name },
                    new ComputerDetailList { Title = "DNS host name", Description = detail.DNSHostName },
                    new ComputerDetailList { Title = "Description", Description = detail.Description },
                    new ComputerDetailList { Title = "Distinguished name", Description = detail.DistinguishedName },
                    new ComputerDetailList { Title = "SID", Description = detail.SID },
                }),
                new ComputerDetailListList("OPERATING SYSTEM", new List<ComputerDetailList>
                {
                    new ComputerDetailList { Title = "Name", Description = detail.OperatingSystem },
                    new ComputerDetailList { Title = "Version", Description = detail.OperatingSystemVersion },
                    new ComputerDetailList { Title = "Service pack", Description = detail.OperatingSystemServicePack },
                }),
                new ComputerDetailListList("ACTIVITY", new List<ComputerDetailList>
                {
                    new ComputerDetailList { Title = "Created", Description = detail.WhenCreated },
                    new ComputerDetailList { Title = "Changed", Description = detail.WhenChanged },
                    new ComputerDetailList { Title = "Password last set", Description = detail.PasswordLastSet },
                    new ComputerDetailList { Title = "Last logon", Description = detail.LastLogOn },
                    new ComputerDetailList { Title = "Last logoff", Description = detail.LastLogOff },
                }),
            };
        }
    }
}
