/*
 * Shows the stored profiles in a list capped by purchase state, and lets the user add, delete,
 * edit or move a profile to the top. OnAppearing reloads profiles through the view model, keeps
 * the first allowed ones in the view model's collection bound to the list, and puts the rest in
 * hiddenProfiles. The action sheet handler then changes that shown collection and saves it
 * together with the hidden ones.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using branoza.Models;
using branoza.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoza.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        public AddProfileViewModel profileVM;
        // The stored profiles past the cap, not shown; a save writes them back after the shown ones.
        List<ProfileModel> hiddenProfiles = new List<ProfileModel>();

        public ProfilePage()
        {
            profileVM = new AddProfileViewModel();

            InitializeComponent();

            // The black background is applied only on iOS in dark theme.
            if (Device.RuntimePlatform == "iOS" && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                BackgroundColor = Color.Black;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            profileVM.getProfiles();
            ProfilesListView.ItemsSource = profileVM.TheProfiles;

            // The cap is 10 for "Yup" and 1 for "Nope". With any other value it stays 0, so every
            // profile moves to hiddenProfiles and the list is empty.
            int i = 0;
            if (App.isPurchased == "Yup") { i = 10; } else if (App.isPurchased == "Nope") { i = 1; }
            // For example, with 4 stored profiles and "Nope", hiddenProfiles gets the last 3 and
            // the list keeps the first.
            hiddenProfiles = profileVM.TheProfiles.Skip(i).ToList();
            while (profileVM.TheProfiles.Count > i) { profileVM.TheProfiles.RemoveAt(profileVM.TheProfiles.Count - 1); }
        }

        private void addNewProfile(object sender, EventArgs e)
        {
            if (App.isPurchased == "Nope")
            {
                // Only the shown list is counted. Hidden profiles were trimmed from it on
                // appearing.
                if (profileVM.TheProfiles.Count == 1)
                {
                    DisplayAlert("Limit Reached", "Please click 'Remove Ads' to create up to 10 profiles", "OK");
                    return;
                }
            }
            else
            {
                if (App.isPurchased == "Yup")
                {
                    if (profileVM.TheProfiles.Count == 10)
                    {
                        DisplayAlert("Limit Reached", "You already created 10 profiles, which is the maximum that CCTV-Dashboard allows", "OK");
                        return;
                    }
                }
            }

            Navigation.PushAsync(new AddProfilePage());
        }

        async void ButtonWithActionSheetOptions_OnClicked(object sender, EventArgs e)
        {
            ProfileModel thisProfile;
            // The button's CommandParameter carries the list item's profile.
            thisProfile = (sender as Button).CommandParameter as ProfileModel;
            string action = await DisplayActionSheet("Options", "Cancel", "Delete", "Edit", "Move to Top");
            switch (action)
            {
                case "Cancel":
                    return;
                case "Delete":
                    profileVM.TheProfiles.Remove(thisProfile);
                    break;
                case "Edit":
                    await Navigation.PushAsync(new EditProfilePage(thisProfile));
                    break;
                case "Move to Top":
                    var x = profileVM.TheProfiles;
                    // The profile's slot is found by the first profile with the same Name.
                    var oldIndex = profileVM.TheProfiles.IndexOf(profileVM.TheProfiles.Where(p => p.Name == thisProfile.Name).FirstOrDefault());
                    // x is the same collection, so the old first item must be read here before the
                    // next line overwrites slot 0. For example, [A,B,C] with C moved becomes
                    // [C,B,A].
                    profileVM.TheProfiles[oldIndex] = x[0];
                    profileVM.TheProfiles[0] = thisProfile;
                    break;
            }
            // Saves after Delete, Move to Top, any unlisted choice such as a dismissed sheet, and
            // when the edit page is pushed, before that page closes. The profiles trimmed from
            // the list are saved with it, so they stay stored.
            var shownProfiles = profileVM.TheProfiles;
            profileVM.TheProfiles = new ObservableCollection<ProfileModel>(shownProfiles.Concat(hiddenProfiles));
            profileVM.saveProfiles();
            // Restores the collection the list was bound to in OnAppearing.
            profileVM.TheProfiles = shownProfiles;
        }

        void backButtonClicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }
    }
}
