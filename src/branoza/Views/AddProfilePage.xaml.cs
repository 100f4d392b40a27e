/*
 * Collects a new profile from the entry fields and validates it. It rejects a name already in use,
 * then adds the profile to the list loaded by AddProfileViewModel, saves that list and leaves the
 * page. getProfiles must run before the duplicate check and the Add call, so both work on the
 * saved profiles.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using branoza.ViewModels;
using branoza.Models;

namespace branoza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddProfilePage : ContentPage
    {
        public AddProfilePage()
        {
            InitializeComponent();

            // Only iOS in dark mode gets black backgrounds; every other case keeps the colours set
            // in XAML.
            if (Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                //Load different colors
                this.BackgroundColor = Color.Black;
                profileTable.BackgroundColor = Color.Black;
            }
        }

        async void saveClicked(object sender, EventArgs e)
        {
            // Checks stop at the first empty required field, so only one alert shows at a time.
            // Whitespace-only text passes here and becomes empty after Trim below.
            if (String.IsNullOrEmpty(nameEntry.Text))
            {
                await DisplayAlert("Notice", "Name is required.", "Return");
            }
            else if (String.IsNullOrEmpty(userNameEntry.Text))
            {
                await DisplayAlert("Notice", "Username is required.", "Return");
            }
            else if (String.IsNullOrEmpty(hostEntry.Text))
            {
                await DisplayAlert("Notice", "Host is required.", "Return");
            }
            else
            {

                AddProfileViewModel newProfVM = new AddProfileViewModel();
                // Fills TheProfiles with the saved profiles, so the duplicate check sees existing
                // names and the new profile is added to that list.
                newProfVM.getProfiles();
                // FirstOrDefault gives null when no name matches, and IndexOf(null) is then -1, so
                // ">=0" means the trimmed name is already taken. The match is case-sensitive, so
                // "Home" and "home" can both exist.
                if(newProfVM.TheProfiles.IndexOf(newProfVM.TheProfiles.Where(profile => profile.Name == nameEntry.Text.Trim()).FirstOrDefault()) >=0)
                {
                    await DisplayAlert("Notice", "Profile name already exists. Enter another.", "Return");
                }
                else {


                    ProfileModel insertProfile = new ProfileModel();

                    insertProfile.Name = nameEntry.Text.Trim();
                    insertProfile.UserName = userNameEntry.Text.Trim();
                    insertProfile.Host = hostEntry.Text.Trim();

                    // A blank password is stored as an empty string, never null.
                    if (String.IsNullOrEmpty(passwordEntry.Text))
                    {
                        insertProfile.Password = "";
                    }
                    else
                    {
                        insertProfile.Password = passwordEntry.Text.Trim();
                    }

                    // The right-hand set is tested first. Because all four buttons share the
                    // BindOption group, at most one is checked, so the order only matters if that
                    // grouping changes. If none is checked, BindDigest keeps its default. The values
                    // are the sign-in page's radio names, which it reads back when a profile is picked.
                    if (firstRightRadio.IsChecked)
                    {
                        insertProfile.BindDigest = "DigestPlain_R";
                    }
                    else if (secondRightRadio.IsChecked)
                    {
                        insertProfile.BindDigest = "DigestSSL_R";
                    }
                    else if (firstLeftRadio.IsChecked)
                    {
                        insertProfile.BindDigest = "Plain_R";
                    }
                    else if (secondLeftRadio.IsChecked)
                    {
                        insertProfile.BindDigest = "SSL_R";
                    }


                    // saveProfiles writes out the loaded list with the new profile appended at its
                    // end.
                    newProfVM.TheProfiles.Add(insertProfile);
                    newProfVM.saveProfiles();
                    Navigation.PopAsync();
                }
            }
        }

    }
}
