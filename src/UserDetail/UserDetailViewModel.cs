/*
 * Holds one user's detail model for binding and raises PropertyChanged each time it is assigned.
 */
using System.ComponentModel;

namespace UserDetail
{
    internal class UserDetailViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts with an empty handler, so raising the event never needs a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (a, e) => { };
        public UserDetailViewModel()
        {

        }
        branoza.Models.UserDetailModel userDetail;
        public branoza.Models.UserDetailModel UserDetail
        {
            get => userDetail;
            set
            {
                userDetail = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(UserDetail)));
            }
        }
    }
}
