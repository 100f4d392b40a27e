/*
 * A settings page for one user keeps that user and the owning tabbed page, and calls
 * ShowHideNavigatioPage(false) on the tabbed page each time it appears. Taps open edit or move
 * pages that get the same user and tabbed page. Deleting asks for confirmation, calls
 * DirectoryHelper.Delete with the user's distinguished name, and on success marks the user deleted
 * and pops back.
 */
using branoza.Models;
using Branoza.Services;

using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserActionPage : ContentPage
    {
        private UserTabbedPage currentTabbedPage;
        private UserModel passedUser;

        public UserActionPage(UserModel userModel, UserTabbedPage tabPage)
        {
            InitializeComponent();

            // Only iOS in dark mode gets an explicit black background.
            if (Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                BackgroundColor = Color.Black;
            }

            passedUser = userModel;
            currentTabbedPage = tabPage;

            Title = "Settings";
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            currentTabbedPage.ShowHideNavigatioPage(false);
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            StackLayout send = sender as StackLayout;
            // ClassId selects the target page; any other ClassId does nothing.
            if (send.ClassId == "editUser")
            {
                var editUser = new EditUserPage(passedUser, currentTabbedPage);
                await Navigation.PushAsync(editUser);
            }
            else if (send.ClassId == "moveUser")
            {
                var moveUser = new MoveUserPage(passedUser, currentTabbedPage);
                await Navigation.PushAsync(moveUser);
            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            if(await Application.Current.MainPage.DisplayAlert("Delete", "Are you sure you want to delete user: " + passedUser.Name, "Delete", "Cancel"))
            {
                // On a false result the page stays open and the user object is left unchanged.
                if (DirectoryHelper.Delete(passedUser.DistinguishedName))
                {
                    // The flag is set on the passed-in object itself, so other holders of that
                    // reference can see the deletion after the pop.
                    passedUser.IsDeleted = true;
                    await Navigation.PopAsync();
                }
            }
        }
    }
}
