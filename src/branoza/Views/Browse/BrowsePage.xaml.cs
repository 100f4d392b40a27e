/*
 * Lists the directory entries under one container and lets the user page through them, search them
 * by a chosen field and move along a breadcrumb of its path. The view model holds the list, paging
 * counters, search field and path, while the page reads the search box before each load and passes
 * its text as the filter. More entries load as the last row scrolls into view. Picking a container
 * or OU pushes another BrowsePage for that entry. The breadcrumb handlers assume the pages on the
 * navigation stack match the path's levels one to one.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

using branoza.Models.Browse;
using BrowseViewModels;
using branoza.Helpers;

namespace branoza.Views.Browse
{
    public partial class BrowsePage : ContentPage
    {
        /// <summary>
        /// Backs every binding on the page and is shared by all the handlers, so each load or
        /// search acts on the same list and counters.
        /// </summary>
        BrowseViewModel viewModel;
        /// <summary>
        /// Kept so that OnAppearing can redraw the breadcrumb from its CanonicalName each time the
        /// page shows.
        /// </summary>
        BrowseModel selectedUser = null;
        public BrowsePage(BrowseModel model)
        {
            InitializeComponent();

            // On iOS in dark mode the page background is set to black explicitly.
            if (Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == OSAppTheme.Dark) {
                BackgroundColor = Color.Black;
            }
            selectedUser = model;
            
            // BaseSchema is the container whose children are loaded, and BrowseData starts empty,
            // so the first size passed below is 0.
            viewModel = new BrowseViewModel { BaseSchema = model?.DistinguishedName, BrowseData = new List<BrowseModel>() };
            BindingContext = viewModel;

            viewModel.HasNoRecords = false;
            Title = model.Name;
            NavigationPage.SetBackButtonTitle(this, "Back");
            viewModel.SearchPlaceHolder = "Search by name";
            SegmentedControlBrowse.ValueChanged += OnSelectFilterCommand;
            UsersList.ItemAppearing += UsersList_ItemAppearing;

            // With an empty search box every entry under the container is listed; typed text is
            // sent in place of this empty name filter.
            string filter = "";
            if (!string.IsNullOrEmpty(ResearchBox.Text))
            {
                filter = ResearchBox.Text;
            }
            viewModel.SetPageSize(viewModel.BrowseData.Count);
            viewModel.LoadBrowseData(filter);
        }

        private void UsersList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // A load starts only when the row appearing is the last one held, no load is running
            // and fewer rows than TotalCount are held; with 50 of 120 loaded, row 50 appearing
            // starts the next load.
            if (viewModel.BrowseData != null && e.Item == (object)viewModel.BrowseData[viewModel.BrowseData.Count - 1] && !viewModel.IsLoading && viewModel.BrowseData.Count < viewModel.TotalCount) 
            {
                // The page number is set one past the rows held, so 50 rows give 51.
                viewModel.SetPageNumber(viewModel.BrowseData.Count + 1);
                string filter = "";
                if (!string.IsNullOrEmpty(ResearchBox.Text))
                {
                    filter = ResearchBox.Text;
                }
                viewModel.SetPageSize(viewModel.BrowseData.Count);
                viewModel.LoadBrowseData(filter);


            }
        }

        /// <summary>
        /// NewValue 0 to 4 picks the name, phone, job title, department or company placeholder; any
        /// other value keeps the previous one, and the search then runs again with the current
        /// text.
        /// </summary>
        private void OnSelectFilterCommand(object sender, SegmentedControl.FormsPlugin.Abstractions.ValueChangedEventArgs e)
        {
            int selectedSegment = e.NewValue;
            viewModel.FilterSelected = selectedSegment;
            if (viewModel.FilterSelected == 0)
            {
                viewModel.SearchPlaceHolder = "Search by name";
            }
            else if (viewModel.FilterSelected == 1)
            {
                viewModel.SearchPlaceHolder = "Search by phone";
            }
            else if (viewModel.FilterSelected == 2)
            {
                viewModel.SearchPlaceHolder = "Search by job title";
            }
            else if (viewModel.FilterSelected == 3)
            {
                viewModel.SearchPlaceHolder = "Search by department";
            }
            else if (viewModel.FilterSelected == 4)
            {
                viewModel.SearchPlaceHolder = "Search by company";
            }

            string filter = "";
            if (!string.IsNullOrEmpty(ResearchBox.Text))
            {
                filter = ResearchBox.Text;
            }
            viewModel.ExecuteSearch(filter);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Replacing the selection means that tapping the same row after returning still
            // changes the selection and raises SelectedItemChanged.
            UsersList.SelectedItem = new BrowseModel();
            // The path and its labels are rebuilt from scratch on every appearance so they never
            // pile up.
            viewModel.Path = new List<BrowsePathModel>();
            StackCurrentPathLayout.Children.Clear();

            if (!string.IsNullOrEmpty(selectedUser.CanonicalName))
            {
                // A canonical name "corp.local/Users/Sales" gives three labels, "corp.local >
                // Users > Sales", with indexes 0, 1 and 2.
                string[] path = selectedUser.CanonicalName.Split('/');
                for (int i = 0; i < path.Length; i++)
                {
                    var pathItem = new BrowsePathModel();
                    pathItem.Name = path[i];
                    pathItem.Name = pathItem.Name;
                    pathItem.index = i;
                    viewModel.Path.Add(pathItem);

                    var textLbl = new Label();
                    textLbl.Text = pathItem.Name;
                    // The index is stored as text in ClassId because OnLabelClicked reads it back
                    // from the tapped label.
                    textLbl.ClassId = pathItem.index.ToString();
                    TapGestureRecognizer tap = new TapGestureRecognizer();


                    tap.Tapped += OnLabelClicked;
                    tap.CommandParameter = pathItem;
                    textLbl.GestureRecognizers.Add(tap);
                    textLbl.VerticalTextAlignment = TextAlignment.Center;
                    textLbl.TextColor = Color.DodgerBlue;
                    textLbl.TextDecorations = TextDecorations.Underline;

                    StackCurrentPathLayout.Children.Add(textLbl);
                    // Separators go only between labels, never after the last one.
                    if (i != path.Length - 1)
                    {

                        var textLbl2 = new Label();
                        textLbl2.Text = ">";
                        textLbl2.VerticalTextAlignment = TextAlignment.Center;
                        StackCurrentPathLayout.Children.Add(textLbl2);

                    }
                }
            }

            // Scrolling to the end keeps the deepest level in view when the path is wider than the
            // screen.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await ScrollTest.ScrollToAsync(StackCurrentPathLayout, ScrollToPosition.End, true);
            });
        }

        private async void OnLabelClicked(object sender, EventArgs e)
        {
            try
            {
                // With three levels and label 0 tapped, the loop runs for i = 2 and 1 and removes
                // two pages beneath the current one. Tapping the last label removes nothing, and
                // any error is shown in an alert.
                int index = int.Parse((sender as Label).ClassId);
                if (index != viewModel.Path.Count - 1)
                {
                    for (int i = viewModel.Path.Count - 1 - index; i > 0; i--)
                    {
                        // Each pass removes the page i places under the top, deepest first; the
                        // stack shrinks as i falls, so the next pass finds the next page up there.
                        Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1 - i]);
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        private async void UsersList_SelectedItemChanged(object sender, SelectedItemChangedEventArgs args)
        {
            BrowseModel item = args.SelectedItem as BrowseModel;
            // Selections that are not a BrowseModel, or that have no distinguished name, do
            // nothing.
            if (item?.DistinguishedName == null) { return; }
            // Only a container or an OU holds entries, so only those open the level under them.
            if (item.ObjectClass == COMMON.CONTAINER_CLASS || item.ObjectClass == COMMON.OU_CLASS)
            {
                await Navigation.PushAsync(new BrowsePage(item));
            }
        }

        /// <summary>
        /// Reloads the list with the current search text, sized by the rows held.
        /// </summary>
        private void PropertyChanged(object sender, EventArgs e)
        {
            string filter = "";
            if (!string.IsNullOrEmpty(ResearchBox.Text))
            {
                filter = ResearchBox.Text;
            }
            viewModel.SetPageSize(viewModel.BrowseData.Count);
            viewModel.LoadBrowseData(filter);
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            SearchBar bar = (SearchBar)sender;
            viewModel.HasNoRecords = false;
            // Clearing the search box empties the list; this handler does not start a load itself.
            if (string.IsNullOrEmpty(bar.Text))
            {

                viewModel.BrowseData = new List<BrowseModel>();
            }
        }

        public void PathButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                BrowsePathModel path = (sender as Button).CommandParameter as BrowsePathModel;
                if (path.index != viewModel.Path.Count - 1)
                {
                    for (int i = viewModel.Path.Count - 1 - path.index; i > 0; i--)
                    {
                        // Here the stack is indexed at Count - i, one place higher than in
                        // OnLabelClicked, and any exception is ignored.
                        Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - i]);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        private async void OnAddUserSelected(object sender, EventArgs e)
        {
            // The add page receives this page's container as its base.
            await Navigation.PushAsync(new BrowseAddPage(viewModel.BaseSchema));
        }
    }
}
