/*
 * Backs an account-expiry screen. Bound properties hold a date, a never-expires flag and a
 * UserModel, and UpdateAccountNeverExpiresCommand runs UpdateAccountExpiry. That method turns the
 * flag or the date into one string and writes it to the user's directory entry through
 * DirectoryService.ModifyStringAttribute. It then shows success, failure or any exception as an
 * alert on the main page.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using branoza.Models;
using ActiveDirectoryClient;
using Configuration;
using Xamarin.Forms;

namespace branoza.AccountExpiry
{
    class AccountExpiryViewModel: INotifyPropertyChanged
    {
        /// <summary>
        /// The empty-delegate default lets the setters raise the event without a null check. Each
        /// setter raises it even when the value is unchanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        private DateTime accountExpiresDate;
        public DateTime AccountExpiresDate
        {
            get { return accountExpiresDate; }
            set
            {
                accountExpiresDate = value;
                this.PropertyChanged(this,new PropertyChangedEventArgs(nameof(AccountExpiresDate)));
            }
        }

        private bool accountneverexpires = false;
        public bool AccountNeverExpires
        {
            get { return accountneverexpires; }
            set
            {
                accountneverexpires = value;
                this.PropertyChanged(this,new PropertyChangedEventArgs(nameof(AccountNeverExpires)));
            }
        }

        private UserModel user;
        public UserModel User
        {
            get { return user; }
            set
            {
                user = value;
                this.PropertyChanged(this,new PropertyChangedEventArgs(nameof(User)));
            }
        }

        public ICommand UpdateAccountNeverExpiresCommand { get; protected set; }

        public AccountExpiryViewModel()
        {
            UpdateAccountNeverExpiresCommand = new Command(UpdateAccountExpiry);
        }

        public void UpdateAccountExpiry()
        {
            try
            {
                
                string AccountExpires = String.Empty;

                if(AccountNeverExpires)
                {
                    AccountExpires = AppConfig.GetText55();
                }
                else
                {
                    // Adding a day and then taking away a second makes the expiry the last second
                    // of the chosen day. A date at local midnight becomes 23:59:59 of that same
                    // day, expressed in UTC.
                    DateTime ADFileTime = AccountExpiresDate.ToUniversalTime().AddDays(1).AddSeconds(-1);
                    
                    // ToFileTime counts 100-nanosecond intervals since the Windows file-time
                    // epoch, and the attribute receives that count as a decimal string.
                    AccountExpires = ADFileTime.ToFileTime().ToString();
                }

                // A null User throws when DistinguishedName is read. Like any other exception in
                // this block, it ends in the error alert in the catch.
                if (DirectoryService.ModifyStringAttribute(AppConfig.GetText30(), AccountExpires, 2, user.DistinguishedName))
                {
                    App.Current.MainPage.DisplayAlert("Account Expires", "Successfully updated Account Expires Property.", "Ok");
                }
                else
                {
                    App.Current.MainPage.DisplayAlert("Account Expires ", "Failed to update Account Expires Property.", "Ok");                    
                }
            }
            catch (Exception ex)
            {
                App.Current.MainPage.DisplayAlert("Account Expires Error", ex.Message, "Ok");
            }            
        }

        /// <summary>
        /// Returns true only when the never-expires flag is set. Otherwise it shows an alert asking
        /// the user to choose an option and returns false.
        /// </summary>
        public bool CanUpdateAccountExpiry()
        {
            if (AccountNeverExpires)
            {
                return true;
            }
            else
            {
                App.Current.MainPage.DisplayAlert("Account Expires Error", "Please select one option [Account Expires Date or Account Never Expires].", "Ok");
                return false;
            }
        }
    }
}
