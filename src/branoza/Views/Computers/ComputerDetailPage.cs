/*
 * Shows one directory computer account and lets the user enable or disable it, move it or delete
 * it. Each time the page appears it reloads the account details through LdapComputerService and
 * puts them in the view model, which is the page's binding context. The enable switch handler is
 * detached while those values are applied and attached again afterwards. Toggling writes a new
 * userAccountControl value through DirectoryHelper, and deleting goes through DirectoryService
 * after the user confirms.
 */
using System;
using Xamarin.Forms;

using branoza.Models.Computers;
using ActiveDirectoryClient;
using Branoza.Services;
using ComputerDirectory;
using Configuration;

namespace branoza.Views.Computers
{
    public partial class ComputerDetailPage : ContentPage
    {
        ComputersTabPage tabpage;
        ComputerModel computer;
        ComputerDetail.ComputerDetailViewModel viewModel;

        /// <summary>
        /// The view model starts empty and is filled only in OnAppearing. On iOS the background is
        /// set to black only when the app's requested theme is dark.
        /// </summary>
        public ComputerDetailPage(ComputerModel computer, ComputersTabPage tabpage)
        {
            InitializeComponent();
            if (Device.RuntimePlatform == Device.iOS) {
                if (Application.Current.RequestedTheme == OSAppTheme.Dark) {
                    BackgroundColor = Color.Black;
                }
            }

            this.computer = computer;
            this.tabpage = tabpage;

            viewModel = new ComputerDetail.ComputerDetailViewModel();
            this.BindingContext = viewModel;
        }

        protected override void OnAppearing()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            tabpage.ShowHideNavigatioPage(true);
            base.OnAppearing();

            // Detaching first means a toggle raised while the reloaded IsEnabled is applied does
            // not run ExtendedOnChange and write to the directory.
            Extended_Switch.Toggled -= ExtendedOnChange;

            // AD Account Detail
            ComputerDetailModel detail = LdapComputerService.GetComputerDetails(computer.SamAccountName);
            viewModel.Detail = detail;
            viewModel.IsEnabled = DirectoryHelper.HasFlagAtOffset2(viewModel.Detail.UserAccountControlBinary);

            Extended_Switch.Toggled += ExtendedOnChange;
        }

        private async void MoveComputerTap(object sender, System.EventArgs e)
        {
            // This hides the tab page's navigation and shows this page's bar before pushing.
            // OnAppearing reverses both when the user comes back, and it also reloads the details.
            tabpage.ShowHideNavigatioPage(false);
            NavigationPage.SetHasNavigationBar(this, true);
            await Navigation.PushAsync(new MoveComputerPage(computer, tabpage));
        }

        /// <summary>
        /// int.Parse throws if the stored UserAccountControl is not an integer.
        /// </summary>
        void ExtendedOnChange(object sender, ToggledEventArgs e)
        {
            string newValue = string.Empty;

            // Value 2 in userAccountControl is the account-disabled bit. Enabling clears it and
            // disabling sets it, whatever its current state, for example 4096 becomes 4098.
            if (e.Value == true) {
                // Enable
                newValue = (int.Parse(viewModel.Detail.UserAccountControl) & ~2).ToString();
            } else {
                // Disable
                newValue = (int.Parse(viewModel.Detail.UserAccountControl) | 2).ToString();
            }

            // The stored value changes only when the write reports success, so the next toggle
            // starts from the last value that was written.
            if (DirectoryHelper.ReplaceAttribute(AppConfig.GetText34(), newValue, 2, viewModel.Detail.DistinguishedName)) {
                viewModel.Detail.UserAccountControl = newValue;
            }
        }

        private async void DeleteComputerTap(object sender, EventArgs e)
        {
            var result = await Application.Current.MainPage.DisplayAlert("Delete Computer", "Your are about to remove " + viewModel.Detail.Name, "Delete Computer", "Cancel");

            if (result == true) {
                // On success the page pops back. On failure it stays open and shows a message.
                if (DirectoryService.Delete(viewModel.Detail.DistinguishedName)) {
                    await Application.Current.MainPage.Navigation.PopAsync(true);
                } else {
                    await Application.Current.MainPage.DisplayAlert("Delete Computer", "The computer was not deleted", "Ok");
                }
            }
        }
    }
}
