/*
 * Shows a searchable user list backed by a UserListViewModel that is also the page's binding
 * context. Selecting a user opens a tabbed detail page. When that page disappears, the list
 * reloads using the current search text. Pressing search with an empty box clears the results and
 * the time text. A toolbar action opens a page for creating a user.
 */
using branoza.Models;
using System;

using Xamarin.Forms;
using Acr.UserDialogs;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using UserList;

namespace branoza.Views
{
    public partial class UsersPage : ContentPage
    {
        private readonly UserListViewModel ViewModel;

        public UsersPage()
        {
            InitializeComponent();
            // On iOS with the dark system theme, the page background is set to black.
            if (Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                BackgroundColor = Color.Black;
            }
            ViewModel = new UserListViewModel();

            BindingContext = ViewModel;
            // Starts false so the page does not open in the no-users state before any search.
            ViewModel.HasNoUsers = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The previous selection is read before it is replaced, so the deleted check below
            // still sees it.
            var devicePerson = TheList.SelectedItem as UserModel;
            // A fresh model replaces the selection so the same user can be picked again later.
            TheList.SelectedItem = new UserModel();
            // A search is rerun only when text is present and the user last opened was marked
            // deleted, so the removed entry drops out. The search shows and hides the loading
            // indicator itself while it runs.
            if (!string.IsNullOrEmpty(SearchBox.Text) && devicePerson != null && devicePerson.IsDeleted)
            {
                ViewModel.SearchUsers(SearchBox.Text);
            }
        }

        private void TheList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {

        }

        async void TheList_ItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var user = args.SelectedItem as UserModel;
            if (user == null)
                return;
            // Entries whose SamAccountName is null open no page.
            if (user.SamAccountName != null)
            {
                var userPage = new UserTabbedPage(user);
                // Every time the detail page disappears, the list is reloaded with the current
                // search text.
                userPage.Disappearing += Page_Disappearing;
                await Navigation.PushAsync(userPage);
            }
        }

        private void Page_Disappearing(object sender, EventArgs e)
        {
            ViewModel.LoadUsers(SearchBox.Text);
        }


        private void TheSearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            var searchBar = (SearchBar)sender;
            ViewModel.HasNoUsers = false;
            // This handler only acts on empty text, clearing the list and Time; non-empty text
            // gets no extra handling here.
            if (string.IsNullOrEmpty(searchBar.Text))
            {
                ViewModel.Users = new List<UserModel>();
                ViewModel.Time = "";
            }
        }

        async void CreateUser_Activated(System.Object sender, System.EventArgs e)
        {
            // The string cast selects the CreateUserPage constructor overload that takes a string.
            await Navigation.PushAsync(new CreateUserPage((string)null));
        }
    }
}
