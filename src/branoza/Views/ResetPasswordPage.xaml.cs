/*
 * Collects a new password and its confirmation for a given user through a bound view model that
 * also holds the phone and email. The constructor fills the model, and OnAppearing sets the title
 * from the user's name, hides navigation on any AccountPage in the stack, and prefills both
 * fields. The two text handlers copy each entry into the model.
 */
using Acr.UserDialogs;
using branoza.Models;
using Configuration;
using System.Linq;
using Xamarin.Forms;

namespace branoza.Views
{
    public partial class ResetPasswordPage : ContentPage
    {
        ResetPassword.ResetPasswordViewModel Model;

        public ResetPasswordPage(UserModel userModel, string phone, string email)
        {
            InitializeComponent();

            // Black background only when iOS runs in dark theme; other platforms keep the XAML
            // default.
            if (Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                BackgroundColor = Color.Black;
            }

            Model = new ResetPassword.ResetPasswordViewModel();
            Model.Phone = phone;
            Model.Email = email;
            Model.User = userModel;
            this.BindingContext = Model;

            // Outside test mode the alert appears, but the page is still built and bound.
            if (!AppConfig.IsTestMode)
            {
                Application.Current.MainPage.DisplayAlert("FEATURE", "This feature isn't available in this version", "Ok");
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Title = Model.User.Name;

            // Only the first AccountPage in the stack is affected.
            var page = Navigation.NavigationStack.FirstOrDefault(p => p.GetType() == typeof(AccountPage));
            if (page != null)
            {
                (page as AccountPage).parentPage.ShowHideNavigatioPage(false);
            }

            // Prefills only when a profile is logged in and has a non-empty default password.
            if (App.ProfileLoggedIn != null && !string.IsNullOrEmpty(App.ProfileLoggedIn.DefaultPassword))
            {
                txtPassword.Text = App.ProfileLoggedIn.DefaultPassword;
                txtConfirmPassword.Text = App.ProfileLoggedIn.DefaultPassword;
                Model.Password = App.ProfileLoggedIn.DefaultPassword;
                Model.ConfirmPassword = App.ProfileLoggedIn.DefaultPassword;
            }
        }

        private void txtPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            Model.Password = txtPassword.Text;
        }

        private void txtConfirmPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            Model.ConfirmPassword = txtConfirmPassword.Text;
        }
    }
}
