/*
 * Holds seven string settings as observable properties: each setter stores the value and then
 * raises PropertyChanged with that property's name, so bound listeners see every assignment.
 * Setters never compare old and new values, so assigning an unchanged value still raises the
 * event.
 */
using System.ComponentModel;

namespace branoza.Models
{
    public class ProfileModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Starting with an empty delegate lets each setter invoke the event directly; outside code
        /// can only add or remove its own handlers, so the no-op stays and the call never meets
        /// null.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        private string _userName;
        public string UserName
        {
            get => _userName;
            set
            {
                _userName = value;
                // Raised after the field is stored, so handlers that read UserName see the new
                // value.
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(UserName)));
            }
        }

        private string _password;
        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Password)));
            }
        }

        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Name)));
            }
        }

        private string _host;
        public string Host
        {
            get => _host;
            set
            {
                _host = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Host)));
            }
        }

        private string _defaultPassword;
        public string DefaultPassword
        {
            get => _defaultPassword;
            set
            {
                _defaultPassword = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(DefaultPassword)));
            }
        }

        private string _bindDigest;
        public string BindDigest
        {
            get => _bindDigest;
            set
            {
                // As in every setter here, nothing is validated; null and empty strings are stored
                // and announced unchanged.
                _bindDigest = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(BindDigest)));
            }
        }

        private string _defaultOU;
        public string DefaultOU
        {
            get => _defaultOU;
            set
            {
                _defaultOU = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(DefaultOU)));
            }
        }
    }
}
