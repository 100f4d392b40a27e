using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Acr.UserDialogs;

namespace branoza.ViewModels
{
    /// <summary>
    /// The sign-in form: server, credentials and one of four bind options. Once signed in, the
    /// services read the naming context from BaseSchema and BaseDomain.
    /// </summary>
    public class LoginViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        string host, username, password;
        bool simplePlain, simpleSsl, digestPlain, digestSsl;

        public string Host { get { return host; } set { host = value; Raise(); } }
        public string Username { get { return username; } set { username = value; Raise(); } }
        public string Password { get { return password; } set { password = value; Raise(); } }
        public bool Simple_IsPlain { get { return simplePlain; } set { simplePlain = value; Raise(); } }
        public bool Simple_IsSSL { get { return simpleSsl; } set { simpleSsl = value; Raise(); } }
        public bool DigestMD5_IsPlain { get { return digestPlain; } set { digestPlain = value; Raise(); } }
        public bool DigestMD5_IsSSL { get { return digestSsl; } set { digestSsl = value; Raise(); } }

        /// <summary>The naming context the searches start from.</summary>
        public string BaseSchema { get; set; }

        /// <summary>The naming context joined into one line: the bind suffix and the digest realm.</summary>
        public string BaseDomain { get; set; }

        public ICommand LoginCommand { get; }

        public LoginViewModel()
        {
            LoginCommand = new Command(Login);
        }

        void Raise([CallerMemberName] string name = null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Signs in with the form's values and shows the main menu once connected; a failure is
        /// shown as an alert and the form stays.
        /// </summary>
        async void Login()
        {
            try
            {
                using (UserDialogs.Instance.Loading("Loading", null, null, true, null))
                {
                    // The short delay lets the loading dialog appear before the sign-in call runs.
                    await Task.Delay(100);
                    LdapLogin.LdapLoginService.Login(this);
                }
                if (App.IsUserLoggedIn())
                {
                    Application.Current.MainPage = new Views.MainPage();
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
        }
    }
}
