/*
 * Shows a searchable list of computers and opens a tab page for the one picked. The constructor
 * binds an empty list to a ComputerSearchViewModel. Text changes only reset state; searches run on
 * appearing and when a pushed tab page disappears, using the search bar's current text.
 */
using System;
using branoza.Models.Computers;
using ComputerSearch;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace branoza.Views.Computers
{
    public partial class ComputersPage : ContentPage
    {
        ComputerSearchViewModel viewModel;

        public ComputersPage()
        {
            InitializeComponent();
            
            if(Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                this.BackgroundColor = Color.Black;
            }
            
            viewModel = new ComputerSearchViewModel();
            viewModel.Computers = new System.Collections.Generic.List<ComputerModel>();
            viewModel.HasNoRecords = false;
            BindingContext = viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Replaces the previous selection, so choosing the same computer again still raises
            // ItemSelected.
            ComputersListView.SelectedItem = new ComputerModel();

            if (!string.IsNullOrEmpty(ComputersSearchBar.Text))
            {
                viewModel.Search(ComputersSearchBar.Text);
            }
        }

        async void ComputersListView_ItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var computer = (ComputerModel)args.SelectedItem;
            // Ignores null selections and items without a DistinguishedName.
            if (computer != null && computer.DistinguishedName != null)
            {
                var tabPage = new ComputersTabPage(computer);
                // Re-runs the search when the tab page closes, so changes made there show in the
                // list.
                tabPage.Disappearing += SearchBar_RefreshCommand;

                await Navigation.PushAsync(tabPage);
            }
        }

        void SearchBar_RefreshCommand(object sender, EventArgs e)
        {
            viewModel.Search(ComputersSearchBar.Text);
        }

        void ComputersSearchBar_TextChanged(object sender, EventArgs e)
        {
            var searchBar = (SearchBar)sender;
            viewModel.HasNoRecords = false;
            // Clearing the text empties the list without searching; typed text is not searched
            // here.
            if (string.IsNullOrEmpty(searchBar.Text))
            {
                viewModel.Computers = new System.Collections.Generic.List<ComputerModel>();
            }
        }

        /// <summary>
        /// After the pushed page closes, OnAppearing repeats the search if the search bar has text.
        /// </summary>
        async void RefreshComputers_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CreateComputerPage(null));
        }
    }
}
