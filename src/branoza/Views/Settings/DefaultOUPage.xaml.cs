/*
 * Lets the user search directory move targets and pick one as the default organizational unit for
 * new users. A search replaces the list shown in OUList with the result of
 * DirectoryService.GetMoveTargets. A row's button then stores that row's DistinguishedName in
 * App.DefaultOUSet and closes the page, but only when a profile is logged in.
 */
using branoza.Models;
using ActiveDirectoryClient;
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoza.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefaultOUPage : ContentPage
    {
        List<MoveModel> ouModelList;
        public DefaultOUPage()
        {
            ouModelList = new List<MoveModel>();

            InitializeComponent();
            // The dark background applies only on Android in dark theme; other cases keep the
            // page's default.
            if (Device.RuntimePlatform == Device.Android && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                BackgroundColor = Color.Black;
            }
            BindingContext = ouModelList;
            OUList.ItemsSource = ouModelList;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Focuses on every appearance so the user can type a search straight away.
            searchBox.Focus();
        }
        
        private void SearchBox_SearchButtonPressed(object sender, EventArgs e)
        {
            // Only a null Text is skipped; whitespace-only text is trimmed to empty and still
            // searched.
            if (searchBox.Text == null)
            {
                return;
            }
            var foundOU = DirectoryService.GetMoveTargets(searchBox.Text.Trim());

            ouModelList = foundOU;
            // ItemsSource is reassigned because the field now refers to a different list object.
            OUList.ItemsSource = ouModelList;
        }

        async void OnButtonClicked(object sender, EventArgs e)
        {
            if (App.ProfileLoggedIn == null)
            {

                // Purchase codes "1" or "2", or demo mode, get the login hint; any other state
                // gets the upgrade message.
                if (App.isPurchased == "1" || App.isPurchased == "2" || App.demoVersion)
                {
                    UserDialogs.Instance.Toast("You need to Login e.g test@pribetor.co.uk Password:test25 to view content in demo mode");
                }
                else
                {
                    UserDialogs.Instance.Toast("Need to be pro or premium user to use this feature");
                }
               

                return;
            }

            // The tapped button's CommandParameter must be a MoveModel for its DistinguishedName
            // to be read.
            App.DefaultOUSet = ((sender as Button).CommandParameter as MoveModel).DistinguishedName;
            await DisplayAlert("Hey!", "Default OU set for new users", "Ok");

            // Returns to the previous page only after the alert is dismissed.
            await Navigation.PopAsync();

        }
    }
}
