/*
 * Moves the shown user's directory entry to a container chosen from a searchable list. The
 * constructor binds a view model holding the user and an empty move list. OnAppearing hides the
 * tabbed navigation and focuses the search bar. A tapped button's CommandParameter gives the
 * target to OnMoveUser, which calls the directory service, rewrites the user's distinguished name,
 * reloads moves and closes the page.
 */
using Branoza.Services;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace branoza.Views
{
    public partial class MoveUserPage : ContentPage
    {
        MoveSearch.MoveSearchViewModel ViewModel;
        UserTabbedPage parentPage;

        public MoveUserPage(Models.UserModel userModel, UserTabbedPage tabbedPage)
        {
            InitializeComponent();

            // Only Android in dark theme gets a black background; everything else keeps the XAML
            // default.
            if (Device.RuntimePlatform == Device.Android && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                BackgroundColor = Color.Black;
            }

            ViewModel = new MoveSearch.MoveSearchViewModel();
            // Starts empty so nothing is listed before a search, and HasNoRecords false keeps the
            // no-records state hidden.
            ViewModel.Moves = new System.Collections.Generic.List<Models.MoveModel>();
            ViewModel.User = userModel;
            ViewModel.HasNoRecords = false;

            parentPage = tabbedPage;

            BindingContext = ViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            parentPage.ShowHideNavigatioPage(false);
            Title = ViewModel.User.Name;

            searchBar.Focus();

            // An AccountPage lower in the stack also has its own tabbed parent's navigation
            // hidden.
            var accountPage = Navigation.NavigationStack.FirstOrDefault(p => p.GetType() == typeof(AccountPage));
            if (accountPage != null)
            {
                ((accountPage as AccountPage).parentPage as UserTabbedPage).ShowHideNavigatioPage(false);
            }
        }

        public async void OnMoveUser(object sender, EventArgs e)
        {
            try
            {
                // A sender that is not a Button gives null here, and the failure is reported
                // through the catch below.
                var button = sender as Button;
                var data = button.CommandParameter as Models.MoveModel;

                string newDN = DirectoryHelper.FirstRdnComponent(ViewModel.User.DistinguishedName);

                bool isMoved = ActiveDirectoryClient.DirectoryService.Move((ViewModel).User.DistinguishedName, newDN, data.DistinguishedName, true);

                // When Move returns false the page stays open with no message.
                if (isMoved)
                {
                    // The name is rebuilt to match the move, e.g. "CN=Ann" plus "OU=Staff,DC=x"
                    // gives "CN=Ann,OU=Staff,DC=x".
                    ViewModel.User.DistinguishedName = newDN + "," + data.DistinguishedName;

                    ViewModel.LoadMoves(searchBar.Text);

                    await Application.Current.MainPage.DisplayAlert("Success!", "The user was successfully moved.", "OK");
                    await Navigation.PopAsync(true);
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            var bar = (SearchBar)sender;
            // Every text change clears HasNoRecords, but only null or empty text clears the list.
            ViewModel.HasNoRecords = false;

            if (string.IsNullOrEmpty(bar.Text))
            {
                ViewModel.Moves = new System.Collections.Generic.List<Models.MoveModel>();
            }
        }
    }
}
