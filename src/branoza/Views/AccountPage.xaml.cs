/*
 * Shows a directory user's account settings as switches and writes each switch change back to the
 * directory. Each time the page appears, it reloads the user's details by SamAccountName, copies
 * the distinguished name onto the shared user model and fills the view model. The lock,
 * password-expiry and change-password handlers then use that distinguished name as the target of
 * their writes. The owner must set parentPage and user before the page appears, and the handlers
 * report results with alerts on the app's main page.
 */
using Xamarin.Forms;
using Acr.UserDialogs;
using branoza.Models;
using ActiveDirectoryClient;
using Branoza.Services;
using Configuration;

namespace branoza.Views
{
    /// <summary>
    /// ユーザーアカウント画面
    /// </summary>
    public partial class AccountPage : ContentPage
    {
        /// <summary>
        /// Must be set before the page appears, or the ShowHideNavigatioPage call in OnAppearing
        /// throws a NullReferenceException.
        /// </summary>
        public UserTabbedPage parentPage;
        ViewModels.UserAccountViewModel viewModel;
        /// <summary>
        /// Must carry a SamAccountName before the page appears; OnAppearing overwrites its
        /// DistinguishedName, which the handlers below write to.
        /// </summary>
        public UserModel user;
        public UserDetailModel userDetailModel;

        /// <summary>
        /// 初期化
        /// </summary>
        public AccountPage()
        {
            InitializeComponent2();
            if (Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                this.BackgroundColor = Color.Black;
            }

            viewModel = new ViewModels.UserAccountViewModel();
            this.BindingContext = viewModel;

            // When App.isPurchased is empty and the app is not a demo build, the page is dimmed,
            // the status label is shown and the config layout is disabled.
            if (App.isPurchased == "" && !App.demoVersion)
            {
                mainScrollView.Opacity = 0.5;
                statusLabel.IsVisible = true;
                UserConfigLayout.IsEnabled = false;
            }

        }

        /// <summary>
        /// 画面が表示するのを実施
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            NavigationPage.SetHasNavigationBar(this, false);
            parentPage.ShowHideNavigatioPage(true);

            // Reloaded on every appearance, so a return to the page picks up changes made
            // elsewhere.
            userDetailModel = DirectoryService.GetUserDetails(user.SamAccountName);

            user.DistinguishedName = userDetailModel.DistinguishedName;

            viewModel.UserLogonName = userDetailModel.UserLogonName;
            viewModel.NTLogonName = userDetailModel.NTLogonName;
            viewModel.UserAccountControl = userDetailModel.UserAccountControl;
            viewModel.UserAccountControlBinary = userDetailModel.UserAccountControlBinary;

            // Handlers are detached while the view model is refreshed, so any switch change caused
            // by these assignments does not start a directory write. Removing a handler before
            // adding it back also keeps repeated appearances from attaching it twice.
            enabledSwitch.Toggled -= OnLockToggled;
            accountDisabledSwitch.Toggled -= OnEnabledToggled;
            passwordNeverExpiresSwitch.Toggled -= OnPasswordNeverExpiresToggled;
            changePasswordSwitch.Toggled -= OnChangePasswordToggled;

            viewModel.IsLock = DirectoryHelper.IsMatchValue(userDetailModel.UserLock);
            viewModel.IsEnabled = DirectoryHelper.HasFlagAtOffset2(viewModel.UserAccountControlBinary);
            viewModel.PasswordNeverExpires = DirectoryHelper.PasswordNeverExpires(viewModel.UserAccountControlBinary);
            viewModel.ChangePassowordNextLogon = DirectoryHelper.IsEmptyValue(userDetailModel.UserMustChangePasswordNextLogon);

            enabledSwitch.Toggled += OnLockToggled;
            accountDisabledSwitch.Toggled += OnEnabledToggled;
            passwordNeverExpiresSwitch.Toggled += OnPasswordNeverExpiresToggled;
            changePasswordSwitch.Toggled += OnChangePasswordToggled;

            // Nothing in this class enables this switch again, so once it is off it stays unusable
            // until the page is rebuilt.
            if (!viewModel.IsLock)
            {
                enabledSwitch.IsEnabled = false;
            }
        }

        private void OnLockToggled(object sender, ToggledEventArgs e)
        {
            // Only switching off acts. The switch is disabled first, so the change is one-way, and
            // a failed write shows no alert.
            if (!e.Value)
            {
                enabledSwitch.IsEnabled = false;
                if (DirectoryHelper.ReplaceAttribute(AppConfig.GetText59(), "0", 2, user.DistinguishedName))
                {
                    App.Current.MainPage.DisplayAlert(Constant.Data.showMessage, Constant.Data.AccountLockedWarningMsg, Constant.Data.OKWord);
                }
            }
        }

        private void OnPasswordNeverExpiresToggled(object sender, ToggledEventArgs e)
        {
            // Captured before the bit change, so the failure branch can restore it.
            string previousUserAccountControl = viewModel.UserAccountControl;
            if (e.Value)
            {
                // Sets the bit 65536 in the stored value as a decimal string, so "512" becomes
                // "66048"; off clears it, whatever its state. int.Parse throws if the value is not
                // an integer.
                viewModel.UserAccountControl = (int.Parse(viewModel.UserAccountControl) | 65536).ToString();
            }
            else
            {
                // For example, "66048" becomes "512".
                viewModel.UserAccountControl = (int.Parse(viewModel.UserAccountControl) & ~65536).ToString();
            }
            // On failure the view model gets the directory's value back; the switch stays in its
            // new position.
            if (!DirectoryService.ModifyStringAttribute(AppConfig.GetText34(), viewModel.UserAccountControl, 2, user.DistinguishedName))
            {
                ///Error
                viewModel.UserAccountControl = previousUserAccountControl;
                App.Current.MainPage.DisplayAlert(Constant.Data.showError, Constant.Data.ModifyAcountErrorMsg, Constant.Data.OKWord);
                return;
            }
            App.Current.MainPage.DisplayAlert(Constant.Data.showMessage, Constant.Data.ModifyAccountSuccessMsg, Constant.Data.OKWord);
        }

        private void OnChangePasswordToggled(object sender, ToggledEventArgs e)
        {
            // The value is fixed rather than derived from the view model: on writes "0", off
            // writes "66048", the number the handler above produces from "512" with bit 65536 set.
            string newUserAccountControlValue = "66048";
            if (e.Value)
            {
                newUserAccountControlValue = "0";
            }
            // Unlike the handler above, a failure leaves no view model state to roll back; only
            // the alert is shown.
            if (!DirectoryService.ModifyStringAttribute(AppConfig.GetText61(), newUserAccountControlValue, 2, user.DistinguishedName))
            {
                ///Error
                App.Current.MainPage.DisplayAlert(Constant.Data.showError, Constant.Data.ModifyAcountErrorMsg, Constant.Data.OKWord);
                return;
            }
            App.Current.MainPage.DisplayAlert(Constant.Data.showMessage, Constant.Data.ModifyAccountSuccessMsg, Constant.Data.OKWord);
        }

        private void OnNoOpToggled(object sender, ToggledEventArgs e)
        {
        }
    }
}
