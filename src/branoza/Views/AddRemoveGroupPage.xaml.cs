/*
 * Lets the user add or remove the given user from directory groups found by searching. The
 * constructor binds a GroupSearchViewModel that starts with an empty group list. OnAdd and
 * OnDelete read the group from the tapped button's CommandParameter and call
 * DirectoryService.ModifyStringAttribute with the user's and group's distinguished names. After a
 * successful call they reload the groups for the current search text. Clearing the search bar
 * empties the list.
 */
using System;
using Xamarin.Forms;
using GroupSearch;
using System.Linq;
using ActiveDirectoryClient;
using Configuration;
using static Resources.StringTable;
namespace branoza.Views
{
    public partial class AddRemoveGroupPage : ContentPage
    {
        GroupSearchViewModel viewModel;

        public AddRemoveGroupPage(Models.UserModel userModel)
        {
            InitializeComponent();
            
            // Forces a black background only on iOS when the app theme is dark.
            if (Device.RuntimePlatform == "iOS" && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                BackgroundColor = Color.Black;
            }

            viewModel = new GroupSearchViewModel();
            // Starts with an empty list so nothing is shown until groups are loaded.
            viewModel.Groups = new System.Collections.Generic.List<Models.GroupsModel>();
            viewModel.User = userModel;
            viewModel.HasNoRecords = false;


            BindingContext = viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            Title = viewModel.User.Name;

            barSearch.Focus();

            // Takes the first GroupsPage in the navigation stack and, if there is one, tells its
            // parentPage to hide navigation while this page is shown.
            var tempPage = Navigation.NavigationStack.FirstOrDefault(p => p.GetType() == typeof(Views.GroupsPage));
            if (tempPage != null)
            {
                (tempPage as GroupsPage).parentPage.ShowHideNavigatioPage(false);
            }
        }

        public async void OnDelete(object sender, EventArgs e)
        {
            try
            {
                var itemCLicked = (sender as Button);
                var tempItem = (itemCLicked.CommandParameter as Models.GroupsModel);

                // Removal happens only if the user picks the accept button in this confirmation
                // dialog.
                if (await Application.Current.MainPage.DisplayAlert(GetString2(12844), GetString2(13386) + viewModel.User.Name + GetString2(13454) + tempItem.Name, GetString2(12844), GetString2(12938)))
                {
                    // Passes 1 as the third argument, where OnAdd passes 0. A false result shows
                    // the error alert.
                    if (DirectoryService.ModifyStringAttribute(AppConfig.GetText62(), viewModel.User.DistinguishedName, 1, tempItem.DistinguishedName))
                    {
                        // Reloads using the current search text so the list reflects the change.
                        viewModel.LoadGroups(barSearch.Text);

                        await Application.Current.MainPage.DisplayAlert(GetString2(13492), GetString2(13510), GetString2(11086));
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(GetString2(11024), GetString2(11054), GetString2(11086));
                    }
                }

                tempItem = null;
            }
            catch (Exception ex)
            {
                // Any exception is shown as an alert, including a null reference when the sender
                // is not a Button or the CommandParameter is not a GroupsModel.
                await Application.Current.MainPage.DisplayAlert(GetString2(11024), ex.Message, GetString2(11086));
            }
        }

        public async void OnAdd(object sender, EventArgs e)
        {
            try
            {
                var itemCLicked = (sender as Button);
                var tempItem = (itemCLicked.CommandParameter as Models.GroupsModel);

                // Unlike OnDelete, this runs without asking for confirmation.
                if (DirectoryService.ModifyStringAttribute(AppConfig.GetText62(), viewModel.User.DistinguishedName, 0, tempItem.DistinguishedName))
                {
                    viewModel.LoadGroups(barSearch.Text);

                    await Application.Current.MainPage.DisplayAlert(GetString2(13492), GetString2(13554), GetString2(11086));
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(GetString2(11024), GetString2(11054), GetString2(11086));
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert(GetString2(11024), ex.Message, GetString2(11086));
            }
        }

        private void barSearch_TextChanged(System.Object sender, System.EventArgs e)
        {
            SearchBar event_object = ((SearchBar)sender);
            // Resets the no-records flag on every text change. Only an empty search text clears
            // the list; no search is started here.
            viewModel.HasNoRecords = false;

            if (string.IsNullOrEmpty(event_object.Text))
            {
                viewModel.Groups = new System.Collections.Generic.List<Models.GroupsModel>();
            }
        }
    }
}
