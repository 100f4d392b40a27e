/*
 * Holds one user's account flags and logon names for data binding. Four booleans cover enabled,
 * locked, change password at next logon and password never expires, and the account-control value
 * is kept both as text and in binary form. Each property is a plain backing field whose setter
 * stores the value and raises PropertyChanged with the property's own name. No property here reads
 * or derives another.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace branoza.ViewModels
{
    class UserAccountViewModel: INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty delegate, so the setters below can call it without checking for
        /// subscribers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        private bool isEnabled;
        public bool IsEnabled
        {
            get{ return isEnabled; }
            set
            {
                isEnabled = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsEnabled)));
            }
        }

        private bool isLock;

        public bool IsLock
        {
            get { return isLock; }
            set
            {
                isLock = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsLock)));
            }
        }

        private string UACString;

        public string UserAccountControl
        {
            get { return UACString; }
            set
            {
                UACString = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(UserAccountControl)));                
            }
        }

        /// <summary>
        /// This is a separate string from UserAccountControl: setting one does not update the
        /// other, so each changes only when it is set itself.
        /// </summary>
        private string UACBinary;
        public string UserAccountControlBinary
        {
            get { return UACBinary; }
            set
            {
                UACBinary = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(UserAccountControlBinary)));
            }
        }

        private bool isChangePassowordNextLogon;

        public bool ChangePassowordNextLogon
        {
            get { return isChangePassowordNextLogon; }
            set
            {
                isChangePassowordNextLogon = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(ChangePassowordNextLogon)));
            }
        }

        private bool ispasswordneverexpires;

        public bool PasswordNeverExpires
        {
            get { return ispasswordneverexpires; }
            set
            {
                ispasswordneverexpires = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(PasswordNeverExpires)));
            }
        }

        /// <summary>
        /// This is the backing field for NTLogonName, and the change notification reports
        /// NTLogonName, not this field's name.
        /// </summary>
        private string samAccountName;

        public string NTLogonName
        {
            get { return samAccountName; }
            set
            {
                samAccountName = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(NTLogonName)));
            }
        }

        /// <summary>
        /// This is the backing field for UserLogonName, which is the name that bindings see.
        /// </summary>
        private string userPrincipalName;

        public string UserLogonName
        {
            get { return userPrincipalName; }
            set
            {
                userPrincipalName = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(UserLogonName)));
            }
        }
    }
}
