/*
 * Lets the user move a directory group into another organizational unit picked from search
 * results. The constructor builds a view model holding the group and an empty result list, and
 * OnAppearing titles the page with the group name and focuses the search bar. A result's button
 * calls OnMove with its MoveModel, which moves the group and refreshes the search, while clearing
 * the search text empties the results.
 */
using System;
using branoza.Models;
using ActiveDirectoryClient;
using Branoza.Services;
using OrganizationalUnitSearch;
using Xamarin.Forms;

namespace branoza.Views.Groups
{
    public partial class MoveGroupPage : ContentPage
    {
        private GroupTabPage tabPage;

        private OrganizationalUnitViewModel viewModel;

        public MoveGroupPage(branoza.Models.Groups.GroupModel group, GroupTabPage tabpage)
        {
            InitializeComponent();
            
            // The black background applies only on iOS with the dark theme requested.
            if (Device.RuntimePlatform == "iOS" && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                BackgroundColor = Color.Black;
            }
            
            viewModel = new OrganizationalUnitViewModel();
            viewModel.OrganizationalUnits = new System.Collections.Generic.List<MoveModel>();
            viewModel.Group = group;

            tabPage = tabpage;
            BindingContext = viewModel;
            viewModel.HasNoRecords = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.Title = viewModel.Group.Name;
            searchBar.Focus();
            
            tabPage.ShowHideNavigatioPage(false);
        }
        
        public async void OnMove(object sender, EventArgs e)
        {
            try
            {
                var target = (sender as Button).CommandParameter as MoveModel;

                var rdn = DirectoryHelper.FirstRdnComponent(viewModel.Group.DistinguishedName);

                // When Move returns false, nothing is updated and no alert shows; any exception,
                // such as a null target, goes to the error alert instead.
                if (DirectoryService.Move(viewModel.Group.DistinguishedName, rdn, target.DistinguishedName, true))
                {
                    viewModel.Group.DistinguishedName = rdn + "," + target.DistinguishedName;
                    // The search is run again with the current text so the result list reflects
                    // the move.
                    viewModel.RunSearchOU(searchBar.Text);

                    await Application.Current.MainPage.DisplayAlert("Group", "The group has been moved.",
                        "OK");
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message,
                    "OK");
            }
        }

        void OnSearchTextChanged(object sender, EventArgs e)
        {
            var bar = (SearchBar) sender;
            
            // Every text change resets the no-records flag, but only null or empty text replaces
            // the result list.
            viewModel.HasNoRecords = false;

            if (string.IsNullOrEmpty(bar.Text))
            {
                viewModel.OrganizationalUnits = new System.Collections.Generic.List<MoveModel>();
            }
        }
    }
}
