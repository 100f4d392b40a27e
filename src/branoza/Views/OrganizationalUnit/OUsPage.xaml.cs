/*
 * Shows a searchable list of organizational units bound to an OuListViewModel, opening a tab page
 * for a tapped unit and a creation page on request. The page owns the view model and reruns the
 * current search when it reappears or when a pushed tab page disappears, so the list reflects
 * edits made elsewhere.
 */
using branoza.Models.OrganizationalUnit;
using OrganizationalUnits.Search;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace branoza.Views.OrganizationalUnit {
    public partial class OUsPage : ContentPage {
        OuListViewModel OUsViewModel;
        public OUsPage() {
            InitializeComponent();
            if (Device.RuntimePlatform == Device.iOS) {
                if (App.Current.RequestedTheme == OSAppTheme.Dark) {
                    this.BackgroundColor = Xamarin.Forms.Color.Black;
                }
            }
            OUsViewModel = new OuListViewModel();
            // Starting with an empty list and no "no records" flag shows a blank list until a
            // search runs.
            OUsViewModel.OUs = new List<OusModel>();
            BindingContext = OUsViewModel;
            OUsViewModel.HasNoRecords = false;
        }

        protected override void OnAppearing() {
            base.OnAppearing();
            // A fresh, unlisted model replaces the old selection, so tapping the same unit again
            // still raises ItemSelected.
            OUList.SelectedItem = new OusModel();
            if (!String.IsNullOrEmpty(searchOUTextBox.Text)) {
                OUsViewModel.Search(searchOUTextBox.Text);
            }
        }

        async void OUList_ItemSelected(object sender, SelectedItemChangedEventArgs e) {
            OusModel selectedOU = (OusModel)e.SelectedItem;
            if(selectedOU == null) { return; }
            // Entries without a DistinguishedName do not open a tab page.
            if(selectedOU.DistinguishedName != null) {
                OUTabPage oUTabPage = new OUTabPage(selectedOU);
                // Reruns the search when the tab page closes.
                oUTabPage.Disappearing += ClearSelectedItem;
                await Navigation.PushAsync(oUTabPage);
            }

        }

        void ClearSelectedItem(object sender, EventArgs e) {
            OUsViewModel.Search(searchOUTextBox.Text);
        }

        void searchOUTextBox_TextChanged(object sender, EventArgs e) {
            SearchBar s = (SearchBar)sender;
            OUsViewModel.HasNoRecords = false;
            // Typing does not search here, and clearing the text empties the list.
            if (string.IsNullOrEmpty(s.Text)) {
                OUsViewModel.OUs = new List<OusModel>();
            }
        }

        async void CreateNewUser(object sender, EventArgs e) {
            var createOU = new CreateOUPage(null);
            await Navigation.PushAsync(createOU);
        }
    }
}
