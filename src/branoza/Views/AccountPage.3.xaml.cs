/*
 * Runs the account actions on a user's page: enabling or disabling the account, deleting it, and
 * opening the reset-password and account-expiry pages. The toggle handler changes one bit in the
 * view model's UserAccountControl text and writes the new value back through DirectoryHelper.
 * Delete goes through DirectoryService by the user's DistinguishedName. Every handler uses the
 * shared user field.
 */
using System;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using System.Net.Http;
using ActiveDirectoryClient;
using Branoza.Services;
using Configuration;

namespace branoza.Views
{
    public partial class AccountPage : ContentPage
    {
        public async void OnEnabledToggled(object sender, ToggledEventArgs e)
        {
            // Records whether UserAccountControl changed and so must be written back.
            bool flag = false;
            // For example, 514 becomes 512 when enabling, and 512 becomes 514 when disabling.
            if (e.Value == true)
            {
                // The value must parse as an int, or this throws inside an async void handler.
                // The disabled bit 2 is cleared whatever its state.
                viewModel.UserAccountControl = Convert.ToString(int.Parse(viewModel.UserAccountControl) & ~2);
                flag = true;
            }
            else
            {
                // Disabling asks for confirmation first; enabling does not.
                bool answer = await Application.Current.MainPage.DisplayAlert("Alert", "Are you sure, you want to disabled the account " + user.Name, "Ok", "Cancel");
                if (answer == true)
                {
                    // The disabled bit 2 is set whatever its state.
                    viewModel.UserAccountControl = Convert.ToString(int.Parse(viewModel.UserAccountControl) | 2);
                    flag = true;
                }
                else
                {
                    //Reset the toggle button
                    accountDisabledSwitch.Toggled -= OnEnabledToggled;
                    // Detaching the handler around this assignment keeps the switch from
                    // re-running this method as it moves back.
                    viewModel.IsEnabled = true;
                    accountDisabledSwitch.Toggled += OnEnabledToggled;

                    flag = false;
                }
            }
            // The directory write runs only when a change was made. The notice only appears when
            // the write succeeds.
            if (flag == true && DirectoryHelper.ReplaceAttribute(AppConfig.GetText34(), viewModel.UserAccountControl, 2, user.DistinguishedName))
            {
                await Application.Current.MainPage.DisplayAlert("", "Please set user password to enable the account again.", "Ok");
            }
        }

        public async void ResetPasswordAction_Tapped(object sender, EventArgs e)
        {
            // The parent's navigation is hidden and this page's bar is shown before the push.
            parentPage.ShowHideNavigatioPage(false);
            NavigationPage.SetHasNavigationBar(this, true);
            await Navigation.PushAsync(new ResetPasswordPage(user,userDetailModel.Mobile,userDetailModel.Email));
        }
        public async void DeleteUserAction_Tapped(object sender, EventArgs e)
        {
            // The accept button is labelled "Delete", so result is true only when the user presses
            // it.
            var result = await Application.Current.MainPage.DisplayAlert("Delete", "Are you sure, you want to delete " + user.Name, "Delete", "Ok");
            if (result == true)
            {
                // On failure the page stays open and shows an error.
                if (DirectoryService.Delete(user.DistinguishedName) == false)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Contact to administrator", "Close");
                }
                else
                {
                    // The user is marked deleted only after the directory delete succeeds, and
                    // only then is this page popped.
                    user.IsDeleted = true;
                    await Application.Current.MainPage.Navigation.PopAsync(true);
                }
            }
        }

        public async void AccountExpireAction_Tapped(object sender, EventArgs e)
        {
            // Uses the same navigation sequence as the reset-password action.
            parentPage.ShowHideNavigatioPage(false);
            NavigationPage.SetHasNavigationBar(this, true);
            await Navigation.PushAsync(new AccountExpiresPage(user));
        }

    }
}
