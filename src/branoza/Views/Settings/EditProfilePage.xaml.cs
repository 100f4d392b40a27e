/*
 * Shows an existing connection profile for editing and writes the edited copy back in place of the
 * original in the stored profile list. The constructor fills the entries and radio buttons from
 * the given profile. Submit_Clicked checks the required fields and builds a new ProfileModel from
 * the form. It then loads the stored profiles through AddProfileViewModel, refuses a rename that
 * clashes with another profile's name, and puts the new profile where the original was before
 * saving. OriginalProfile links the two steps: its name is how the stored entry to replace is
 * found.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Acr.UserDialogs;

using branoza.Models;
using branoza.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoza.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditProfilePage : ContentPage
    {
        /// <summary>
        /// Profile passed to the constructor; its Name is the key Submit_Clicked uses to find the
        /// stored entry to overwrite, and the page never changes it.
        /// </summary>
        private ProfileModel OriginalProfile;
        public EditProfilePage(ProfileModel pm)
        {
            InitializeComponent();

            // On iOS in the dark theme, both the page and the table background are set to black.
            if (Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                this.BackgroundColor = Color.Black;
                TheTableBackground.BackgroundColor = Color.Black;
            }

            OriginalProfile = pm;

            ProfileNameEntry.Text = pm.Name;
            HostEntry.Text = pm.Host;
            if (String.IsNullOrEmpty(pm.Password))
            {
                PasswordEntry.Text = "";
            }
            else
            {
                PasswordEntry.Text = pm.Password;
            }

            PasswordEntry.Text = pm.Password;
            UsernameEntry.Text = pm.UserName;

            // Each of the four BindDigest codes selects one radio button; any other value leaves
            // the buttons as the XAML set them.
            if (pm.BindDigest == "SSL_R")
            {
                KerbRadioButton.IsChecked = true;
            }
            else if (pm.BindDigest == "Plain_R")
            {
                SimpleRadioButton.IsChecked = true;
            }
            else if (pm.BindDigest == "DigestSSL_R")
            {
                WinRadioButton.IsChecked = true;
            }
            else if (pm.BindDigest == "DigestPlain_R")
            {
                CRAMRadioButton.IsChecked = true;
            }
        }

        /// <summary>
        /// Where predicate: true when a stored profile's name equals the trimmed name entry, so
        /// entry " Work " matches stored "Work".
        /// </summary>
        private bool CheckName(ProfileModel a)
        {
            if (a.Name == ProfileNameEntry.Text.Trim())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// FirstOrDefault predicate: matches a stored profile by the name the page opened with, not
        /// by the edited name.
        /// </summary>
        private bool CheckNameOriginal(ProfileModel a)
        {
            if (a.Name == OriginalProfile.Name)
            {
                return true;
            }
            return false;
        }

        private async void Submit_Clicked(System.Object sender, EventArgs e)
        {
            // Fields are checked in the order name, username, host, and only the first missing one
            // is reported.
            if (String.IsNullOrEmpty(ProfileNameEntry.Text))
            {
                await DisplayAlert("Whoa There!", "You forgot to include a profile name.", "Oops!");
            }
            else if (String.IsNullOrEmpty(UsernameEntry.Text))
            {
                await DisplayAlert("Whoa There!", "You forgot to include a username.", "Oops!");
            }
            else if (String.IsNullOrEmpty(HostEntry.Text))
            {
                await DisplayAlert("Whoa There!", "You forgot to include a directory host or IP address.", "Oops!");
            }
            else
            {
                ProfileModel newProfile = new ProfileModel();
                newProfile.Name = ProfileNameEntry.Text.Trim();
                newProfile.UserName = UsernameEntry.Text.Trim();
                newProfile.Host = HostEntry.Text.Trim();
                // Password is optional; a null or empty entry is stored as "".
                if (String.IsNullOrEmpty(PasswordEntry.Text))
                {
                    newProfile.Password = "";
                }
                else
                {
                    newProfile.Password = PasswordEntry.Text.Trim();
                }
                // If no radio button is checked, no BindDigest is assigned to the new profile.
                if (KerbRadioButton.IsChecked == true)
                {
                    newProfile.BindDigest = "SSL_R";
                }
                else if (SimpleRadioButton.IsChecked == true)
                {
                    newProfile.BindDigest = "Plain_R";
                }
                else if (WinRadioButton.IsChecked == true)
                {
                    newProfile.BindDigest = "DigestSSL_R";
                }
                else if (CRAMRadioButton.IsChecked == true)
                {
                    newProfile.BindDigest = "DigestPlain_R";
                }

                try
                {
                    AddProfileViewModel apvm = new AddProfileViewModel();
                    apvm.getProfiles();

                    List<ProfileModel> ExistingProfiles = apvm.TheProfiles.Where(CheckName).ToList();

                    // A name match is an error only when the name was changed, because keeping the
                    // same name matches the original profile itself. Editing "Work" to "Home"
                    // while "Home" exists is rejected; saving "Work" as "Work" passes.
                    if (ExistingProfiles.Count >= 1)
                    {
                        if (OriginalProfile.Name != newProfile.Name)
                        {
                            await DisplayAlert("Whoa There!", "A profile with that name already exists. Please pick a different profile name.", "Oops!");
                            return;
                        }
                    }

                    ProfileModel removeThis = apvm.TheProfiles.FirstOrDefault(CheckNameOriginal);

                    int indexOfThisProfile = apvm.TheProfiles.IndexOf(removeThis);

                    // Assigning by index keeps the edited profile at the original's position in
                    // the list.
                    apvm.TheProfiles[indexOfThisProfile] = newProfile;

                    // Persists the modified list; an exception from loading, lookup, replacing or
                    // saving skips the toast and shows its message in an alert instead.
                    apvm.saveProfiles();

                    UserDialogs.Instance.Toast("Profile has been edited");
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error", "The profile was not edited: " + ex.Message, "Ok");
                }
            }
        }
    }
}
