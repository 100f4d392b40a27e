/*
 * Collects login settings (host, username, password and one of four bind modes) on a
 * LoginViewModel bound to the page, where the mode is held as four flags that are kept mutually
 * exclusive. Radio-button handlers set exactly one flag. When the purchase state allows it,
 * OnAppearing loads saved profiles into a picker, and choosing one copies the profile's fields and
 * bind mode into the view model and stores it in App.ProfileLoggedIn. Editing the host or username
 * clears the picker selection, so those handlers are detached while profile data is loaded. Other
 * buttons open settings, profile management, an intro slider or a shop page.
 */
using branoza.Models;
using branoza.ViewModels;
using branoza.Views.Settings;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;

namespace branoza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginRadioPage : ContentPage
    {
        LoginViewModel viewModel = null;
        /// <summary>
        /// Supplies the saved profiles; picker.SelectedIndex is used as an index into its
        /// TheProfiles list, so the picker's ItemsSource must stay that same list.
        /// </summary>
        AddProfileViewModel viewModel3 = new AddProfileViewModel();

        public LoginRadioPage()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == Device.Android && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                BackgroundColor = Color.Black;
            }

            NavigationPage.SetHasNavigationBar(this, false);
            viewModel = new LoginViewModel();

            // Starts in simple plain mode so one bind flag is set before any radio button is
            // touched.
            viewModel.Simple_IsPlain = true;
            viewModel.Simple_IsSSL = false;
            viewModel.DigestMD5_IsSSL = false;
            viewModel.DigestMD5_IsPlain = false;

            // Without the Free_Full or Pro_Full purchase state or demo mode, the profile picker
            // and profiles button are disabled.
            if (App.isPurchased != "Free_Full" && App.isPurchased != "Pro_Full" && !App.demoVersion)
            {
                picker.IsEnabled = false;
                profiles.IsEnabled = false;
            }

            BindingContext = viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Removing the handlers before adding them again at the end keeps repeated appearances
            // from stacking duplicate subscriptions.
            Host.TextChanged -= Host_TextChanged;
            Username.TextChanged -= Host_TextChanged;
            if (App.isPurchased == "Free_Full" || App.isPurchased == "Pro_Full" || App.demoVersion)
            {
                viewModel3.getProfiles();
                picker.ItemsSource = viewModel3.TheProfiles;

                // An empty list shows a toast instead; otherwise the first profile is selected.
                if (picker.ItemsSource.Count > 0) //default profile to start with
                {
                    picker.SelectedIndex = 0;
                }
                
                if (picker.ItemsSource.Count == 0)
                {
                    UserDialogs.Instance.Toast(AppResources.noSavedProfiles, null);
                }
            }

            Host.TextChanged += Host_TextChanged;
            Username.TextChanged += Host_TextChanged;
        }
        private void Validate_Plain(object a, EventArgs e)
        {
            if (viewModel == null)
                return;

            // Each Validate handler sets one flag true and the other three false. For example,
            // this one leaves only Simple_IsPlain set.
            viewModel.Simple_IsPlain = true;
            viewModel.Simple_IsSSL = false;
            viewModel.DigestMD5_IsPlain = false;
            viewModel.DigestMD5_IsSSL = false;
        }
        private void Validate_MD5(object a, EventArgs e)
        {
            if(viewModel == null)
                return;

            viewModel.Simple_IsPlain = false;
            viewModel.Simple_IsSSL = false;
            viewModel.DigestMD5_IsPlain = true;
            viewModel.DigestMD5_IsSSL = false;
        }
        private void Validate_MD5_SSL(object a, EventArgs e)
        {
            if (viewModel == null)
                return;
            
            viewModel.Simple_IsPlain = false;
            viewModel.Simple_IsSSL = false;
            viewModel.DigestMD5_IsPlain = false;
            viewModel.DigestMD5_IsSSL = true;
        }
        private void Validate_Plain_SSL(object a, EventArgs e)
        {
            if (viewModel == null)
                return;
            
            viewModel.Simple_IsPlain = false;
            viewModel.Simple_IsSSL = true;
            viewModel.DigestMD5_IsPlain = false;
            viewModel.DigestMD5_IsSSL = false;
        }
        void RadioButton_CheckedChanged(object a, CheckedChangedEventArgs e)
        {
        }

        private void ImageButton_Clicked(System.Object a, System.EventArgs e)
        {
            Navigation.PushAsync(new SettingsPage());
        }
        void saveProfile_clicked(System.Object a, System.EventArgs e) {
            // Detached so that filling the host and username from the profile does not run
            // Host_TextChanged and wipe the selection that is being applied.
            Host.TextChanged -= Host_TextChanged;
            Username.TextChanged -= Host_TextChanged;

            ProfileModel ProfileSelected = new ProfileModel();
                        
            // A selection of -1, such as after the user types in the host field, means no profile
            // is chosen, so the logged-in profile is cleared.
            if (picker.SelectedIndex < 0)
            {
                App.ProfileLoggedIn = null;
                return;
            }
            
            ProfileSelected = viewModel3.TheProfiles[picker.SelectedIndex];
            viewModel.Host = ProfileSelected.Host;
            viewModel.Username = ProfileSelected.UserName;
            viewModel.Password = ProfileSelected.Password;

            // All flags are cleared first. A BindDigest matching none of the four strings below
            // leaves every mode unset.
            viewModel.DigestMD5_IsPlain = false;
            viewModel.DigestMD5_IsSSL = false;
            viewModel.Simple_IsPlain = false;
            viewModel.Simple_IsSSL = false;                    

            // The profile stores its mode as one of four strings, each mapped to one view-model
            // flag. For example, "SSL_R" sets only Simple_IsSSL.
            if (ProfileSelected.BindDigest == "DigestPlain_R")
            {
                viewModel.DigestMD5_IsPlain = true;
            }
            else if (ProfileSelected.BindDigest == "DigestSSL_R")
            {
                viewModel.DigestMD5_IsSSL = true;
            }
            else if (ProfileSelected.BindDigest == "Plain_R")
            {
                viewModel.Simple_IsPlain = true;
            }
            else if (ProfileSelected.BindDigest == "SSL_R")
            {
                viewModel.Simple_IsSSL = true;
            }
            App.ProfileLoggedIn = ProfileSelected;

            Host.TextChanged += Host_TextChanged;
            Username.TextChanged += Host_TextChanged;
        }
        void profiles_Clicked(System.Object a, System.EventArgs e) {
            if (App.isPurchased == "Free_Full" || App.isPurchased == "Pro_Full" || App.demoVersion)
            {
                Navigation.PushModalAsync(new NavigationPage(new branoza.Views.Settings.ProfilePage()));
            }
            else
            {
                // Same purchase check as the constructor; other states get an alert instead of the
                // profile page.
                DisplayAlert(AppResources.labelDemoVersion, AppResources.AppPurchasedCheck, "OK");
            }
        }

        private void continueWithOut_Clicked(object sender, EventArgs e)
        {         
            Navigation.PushModalAsync(new FirstSlider());
        }

        private void Host_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Manual edits no longer match any saved profile, so the picker drops to no selection.
            picker.SelectedIndex = -1;
        }

        private void buy_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new branoza.Views.Settings.WebPages("http://sdm.example/shop/#flyout-cart"));
        }
    }
}
