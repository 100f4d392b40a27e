/*
 * Shows one directory user's details: a header with image, name, title, canonical name, password
 * expiry, and lock and enabled state, plus a grouped list built by UserDetailListList. The
 * constructor fills the list with default menu items. Each OnAppearing reloads the user from
 * DirectoryService and rebuilds the list through UpdateUserDetails, unless user.IsDeleted is set.
 * user and parentPage are never assigned here, so they must be set before the page appears. Tap
 * and action-sheet handlers push direct-report, action, edit, move and create pages, and a
 * deletion sends parentPage back.
 */
using Acr.UserDialogs;
using ActiveDirectoryClient;
using Branoza.Services;
using branoza.Models;
using ImageCircle.Forms.Plugin.Abstractions;
using System;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UsersDetailsListPage : ContentPage
    {
        public Models.UserModel user;
        public UserTabbedPage parentPage;
        UserDetailListList detailList;
        /// <summary>
        /// The setter only swaps this field and raises no change notice, so each replacement is
        /// followed by assigning lstView.ItemsSource again.
        /// </summary>
        private ObservableCollection<UserDetailListList> _listMenu = new ObservableCollection<UserDetailListList>();

        public ObservableCollection<UserDetailListList> listMenu { get => _listMenu; set => _listMenu = value; }
        public UsersDetailsListPage()
        {
            InitializeComponent();

            // The black background is used only on iOS in dark theme; other cases keep the XAML
            // background.
            if (Device.RuntimePlatform == Device.iOS && Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                BackgroundColor = Color.Black;
            }

            detailList = new UserDetailListList();
            detailList.setMenuItems();
            listMenu = detailList.MenuItems;
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = this;
            lstView.ItemsSource = listMenu;

        }

        private async void Drctreport_label_Tapped(object a, EventArgs e)
        {
            // Hides the parent's navigation and shows this page's bar before pushing; OnAppearing
            // reverses both when the user comes back.
            parentPage.ShowHideNavigatioPage(false);
            NavigationPage.SetHasNavigationBar(this, true); 
            await Navigation.PushAsync(new DirectReportsPage(user, parentPage));
        }

        async void ImgMore_TapGestureRecognizer_Tapped(object a, EventArgs e)
        {
            UserActionPage userActionPage = new UserActionPage(user, parentPage);
            // This page reacts to the action page closing: it either leaves or reloads the user.
            userActionPage.Disappearing += UserActionPage_Disappearing;
            await Navigation.PushAsync(userActionPage);
        }

        /// <summary>
        /// Unsubscribes first, so a later disappearance of the same action page instance does not
        /// run this handler again.
        /// </summary>
        void UserActionPage_Disappearing(object a, EventArgs e)
        {
            ((UserActionPage)a).Disappearing -= UserActionPage_Disappearing;

            // A user deleted on the action page is not reloaded; the parent page goes back
            // instead.
            if (user.IsDeleted)
            {
                parentPage.GoBack();
                return;
            }

            // Calls OnAppearing directly to refresh the header and list with any edits made on the
            // action page.
            OnAppearing();
        }

        async void Handle_Clicked(object a, EventArgs e)
        {
            try
            {
                string action = await this.DisplayActionSheet(Constants.DetailListActions, "Cancel",
                                                              Constants.DestructiveDelete, Constants.OptionsEditUsers,
                                                              Constants.OptionsMoveUser, "Create New User");
                // An action matching no case, such as a dismissed sheet, falls through the switch
                // with nothing done.
                switch (action)
                {
                    case "Cancel":
                        break;

                    case Constants.OptionsEditUsers:
                        EditUserPage editUserPage = new EditUserPage(user, parentPage);
                        await Navigation.PushAsync(editUserPage);
                        break;

                    case Constants.DestructiveDelete:
                        bool answer = await Application.Current.MainPage.DisplayAlert(Constants.Delete, Constants.AskMessage + user.Name, Constants.Delete, "Cancel");
                        if (!answer) { break; }
                        // When Delete returns false, the switch breaks with no message and the
                        // user stays shown.
                        if (!DirectoryHelper.Delete(user.DistinguishedName)) { break;}
                        else
                        {
                            // Set before going back so that OnAppearing skips reloading a user that
                            // is gone.
                            user.IsDeleted = true;
                            parentPage.GoBack();
                        }
                        break;
                    case Constants.OptionsMoveUser:
                        MoveUserPage moveUserPage = new MoveUserPage(user, parentPage);
                        await Navigation.PushAsync(moveUserPage);
                        break;
                    case "Create New User":
                        // Creation is allowed only when isPurchased is the string "1" or in demo
                        // mode; otherwise a toast is shown. The create page is wrapped in its own
                        // NavigationPage.
                        if (App.isPurchased == "1" || App.demoVersion)
                        {
                            await Navigation.PushAsync(new NavigationPage (new CreateUserPage(user)));
                        }
                        else
                        {
                            UserDialogs.Instance.Toast(Constants.PurchaseNeeded);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the dialogs, navigation or deletion ends here and is shown by
                // its message only.
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Fetches the details a second time and rebuilds the grouped list from them, refreshing
        /// DistinguishedName as well.
        /// </summary>
        private void UpdateUserDetails()
        {
            UserDetailModel detail = DirectoryService.GetUserDetails(user.SamAccountName);
            user.DistinguishedName = detail.DistinguishedName;

            detailList.setMenuItems(detail);
            listMenu = detailList.MenuItems;
            BindingContext = this;
            // Sizes the list at 100 units per row of all groups plus one extra row, e.g. 7 rows
            // give a height of 800.
            lstView.HeightRequest = 100 * (listMenu.Sum(group => group.Count) + 1);
            lstView.ItemsSource = listMenu;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            NavigationPage.SetHasNavigationBar(this, false);
            parentPage.ShowHideNavigatioPage(true); 
            // Skips all directory calls once the user is marked deleted, so no lookup runs for a
            // removed account.
            if (!user.IsDeleted)
            {
                UserDetailModel detail = DirectoryService.GetUserDetails(user.SamAccountName);
                user.DistinguishedName = detail.DistinguishedName;

                UserCircleImage.Source = detail.Image;
                userNameLabel.Text = detail.Name;

                titleLabel.Text = detail.Title;
                titleLabel.IsVisible = !string.IsNullOrWhiteSpace(detail.Title);

                cnLabel.Text = detail.CanonicalName;
                cnLabel.IsVisible = !string.IsNullOrWhiteSpace(detail.CanonicalName);

                try
                {
                    if (DirectoryHelper.PasswordNeverExpires(detail.UserAccountControlBinary))
                    {
                        exptimeLabel.Text = Constants.PasswordNeverExpires;
                    }
                    else
                    {
                        // Expiry is PasswordLastSet plus MaxPwdAge days; with MaxPwdAge 42 the
                        // label shows the set time plus 42 days, followed by " UTC". A parse
                        // failure is swallowed and leaves the label's previous text.
                        var expDate = DateTime.Parse(detail.PasswordLastSet);
                        expDate = expDate.AddDays(detail.MaxPwdAge);
                        exptimeLabel.Text = Constants.PasswordExpiresOn + expDate.ToString() + " UTC";
                    }
                }
                catch
                {  }

                lockImg.Source = detail.AccountIsLockedUnlocked;
                // The lock image is hidden when there is no lock state to show, while the enabled
                // image stays visible.
                lockImg.IsVisible = detail.AccountIsLockedUnlocked != null;

                enableImg.Source = detail.AccountIsEnabledDisabled;

                UpdateUserDetails();
                lstView.IsVisible = true;
                // Sets SelectedItem to a new UserDetailList that is not one of listMenu's items.
                lstView.SelectedItem = new UserDetailList();
            }
        }

    }
}
