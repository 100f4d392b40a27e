/*
 * Holds one directory group's editable fields and raises a change notification for each. Setting
 * Name, GroupType or GroupScope first recomputes SamAccountName and CN from Name, so those two
 * identifiers follow the name unless Name is empty.
 */
using System.ComponentModel;

namespace GroupAccounts
{
    internal class DirectoryGroup : INotifyPropertyChanged
    {
        private string _name;
        private string _groupType;
        private string _groupScope;
        private string _samAccountName;
        private string _cn;
        private string _ou;

        /// <summary>
        /// UpdateIdentifiers runs before Name's own notification, so listeners see SamAccountName
        /// and CN change before Name.
        /// </summary>
        public string Name { get => _name; set { _name = value; UpdateIdentifiers(); PropertyChanged(this, new PropertyChangedEventArgs(nameof(Name))); } }
        public string GroupType { get => _groupType; set { _groupType = value; UpdateIdentifiers(); PropertyChanged(this, new PropertyChangedEventArgs(nameof(GroupType))); } }
        public string GroupScope { get => _groupScope; set { _groupScope = value; UpdateIdentifiers(); PropertyChanged(this, new PropertyChangedEventArgs(nameof(GroupScope))); } }

        public string SamAccountName { get => _samAccountName; set { _samAccountName = value; PropertyChanged(this, new PropertyChangedEventArgs(nameof(SamAccountName))); } }

        public string CN { get => _cn; set { _cn = value; PropertyChanged(this, new PropertyChangedEventArgs(nameof(CN))); } }

        public string OU { get => _ou; set { _ou = value; PropertyChanged(this, new PropertyChangedEventArgs(nameof(OU))); } }

        /// <summary>
        /// Copies Name into both identifiers; when Name is null or empty they keep their previous
        /// values. Because GroupType and GroupScope setters also call this, changing either
        /// overwrites any hand-set SamAccountName or CN with Name.
        /// </summary>
        public void UpdateIdentifiers()
        {
            if (!string.IsNullOrEmpty(Name))
            {
                SamAccountName = Name;
                CN = Name;
            }
        }

        /// <summary>
        /// The empty delegate lets setters invoke the event without a null check when nothing is
        /// subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
    }
}
