/*
 * Holds a directory entry's display name, common name and organizational unit as bindable
 * properties, and each setter raises PropertyChanged after storing its value. Setting Name also
 * copies a non-empty value into CN, so listeners get the CN notification before the Name
 * notification.
 */
using System.ComponentModel;

namespace Directory.Entries
{
    class DirectoryEntry : INotifyPropertyChanged
    {

        #region NotificationHandler
        /// <summary>
        /// Starts with an empty handler, so the setters can raise the event without a null check
        /// even when nobody has subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };
        #endregion
        #region Properties
        private string name;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                SyncCommonName();
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Name)));
            }
        }
        private string cn;
        public string CN
        {
            get
            {
                return cn;
            }
            set
            {
                cn = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(CN)));
            }
        }
        private string ou;
        public string OU
        {
            get
            {
                return ou;
            }
            set
            {
                ou = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(OU)));
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Public, so a caller can copy Name back into CN after CN was set directly. A null or
        /// empty Name leaves CN unchanged: for example, setting Name to "" keeps the previous CN.
        /// </summary>
        public void SyncCommonName()
        {
            if (!string.IsNullOrEmpty(Name))
            {
                CN = Name;
            }
        }
        #endregion
    }
}
