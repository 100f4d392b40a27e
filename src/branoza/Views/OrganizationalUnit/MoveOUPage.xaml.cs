/*
 * Lets the user pick a destination from search results and move an organizational unit beneath it.
 * The constructor gives the view model the unit to move and an empty result list, then binds it.
 * On appearing, the page shows the unit's name, focuses the search bar and hides the tab page's
 * navigation. A move button's parameter supplies the destination; on success the stored
 * distinguished name is rebuilt and the search reruns.
 */
using System;
using System.Collections.Generic;
using Branoza.Services;
using OrganizationalUnits.Move;
using Xamarin.Forms;
using StringTable = Resources.StringTable;

namespace branoza.Views.OrganizationalUnit
{
    public partial class MoveOUPage : ContentPage
    {
        MoveOuViewModel vm;
        OUTabPage tabPage;

        public MoveOUPage(branoza.Models.OrganizationalUnit.OusModel oudetail, OUTabPage tabpage)
        {
            InitializeComponent();
            if (Device.RuntimePlatform == StringTable.GetString2(808) && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                BackgroundColor = Xamarin.Forms.Color.Black;
            }
            this.vm = new MoveOuViewModel();
            vm.OU = new List<branoza.Models.MoveModel>();
            vm.OUDetail = oudetail;
            vm.HasNoRecords = false;
            tabPage = tabpage;
            BindingContext = vm;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Title = vm.OUDetail.Name;
            searchbar.Focus();
            tabPage.ShowHideNavigatioPage(false);
        }

        public async void OnMove(object sender, EventArgs e)
        {
            try
            {
                var user = (sender as Button).CommandParameter as branoza.Models.MoveModel;
                // Keeps only the unit's own first RDN component, which becomes its name under the
                // new parent.
                string NewDistinguishedName = DirectoryHelper.FirstRdnComponent(vm.OUDetail.DistinguishedName);
                if (DirectoryHelper.Move(vm.OUDetail.DistinguishedName, NewDistinguishedName, user.DistinguishedName, true))
                {
                    // Rebuilds the local distinguished name as that RDN, a string-table separator,
                    // then the destination's name, so later moves start from the new location.
                    vm.OUDetail.DistinguishedName = NewDistinguishedName + StringTable.GetString2(17490) + user.DistinguishedName;
                    // Reruns the search with the current text so the list reflects the move.
                    vm.SearchOu(searchbar.Text);
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(StringTable.GetString2(13492), StringTable.GetString2(26914), StringTable.GetString2(11086));
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(StringTable.GetString2(14162), ex.Message, StringTable.GetString2(11086));
            }
        }

        void OnSearchTextChanged(object sender, EventArgs e)
        {
            var searchbar = (SearchBar)sender;
            vm.HasNoRecords = false;
            // Only empty text clears results; other text does not search here.
            if (string.IsNullOrEmpty(searchbar.Text) == true)
            {
                vm.OU = new List<branoza.Models.MoveModel>();
            }
        }
    }
}
