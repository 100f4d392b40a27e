/*
 * Defines a lightweight per-user record and a response that wraps a list of them with a total
 * count. The response raises PropertyChanged whenever either property is assigned, so bound views
 * can refresh.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;

namespace branoza.Models
{
    public class UserModel
    {
        public string Email { get; set; }
        public string Title { get; set; }
        public string SamAccountName { get; set; }
        public string DistinguishedName { get; set; }
        public ImageSource AccountIsEnabledDisabled { get; set; }
        public ImageSource AccountIsLockedUnlocked { get; set; }
        public string Name { get; set; }
        public string CanonicalName { get; set; }
        public bool IsDeleted { get; set; }
    }

    public class UserModelResponse : INotifyPropertyChanged
    {
        private List<UserModel> users;
        private int totalcount;
        /// <summary>
        /// Starting with an empty delegate lets the setters invoke the event without a null check
        /// when nothing is subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        /// <summary>
        /// Only assigning a new list raises the event, and adding to the existing list does not.
        /// </summary>
        public List<UserModel> Users { get => users; set { users = value; PropertyChanged(this, new PropertyChangedEventArgs("Users")); } }
        /// <summary>
        /// Set independently, so it can differ from Users.Count.
        /// </summary>
        public int TotalCount { get => totalcount; set { totalcount = value; PropertyChanged(this, new PropertyChangedEventArgs("TotalCount")); } }
        public UserModelResponse()
        {
            // Assigning through the property means Users starts as an empty list rather than null.
            Users = new List<UserModel>();
        }
    }
}
