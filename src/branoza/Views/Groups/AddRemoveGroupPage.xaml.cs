/*
 * Shows a page for one group where the user searches for items and adds or removes each item's
 * link to that group through directory calls. The constructor builds a fresh view model that holds
 * the group and an empty list, then binds it to the page. OnAppearing sets the title, focuses the
 * search bar and asks the tab page to hide its navigation. OnSearch clears the list when the
 * search text is emptied. OnAdd and OnDelete take the item from the tapped button and pass the
 * configured text plus the item and group distinguished names to a directory method. They then
 * rerun the search and report the outcome in an alert.
 */
using System;
using System.Security.Principal;
using branoza.Models.Groups;
using Xamarin.Forms;

#pragma warning disable CS0168 // the variable is declared but never used

namespace branoza.Views.Groups
{
    public partial class AddRemoveGroupPage : ContentPage
    {
        GroupTabPage _tabpage;
        GroupModel _group;
        private GroupMemberEditing.GroupMemberEditorViewModel _viewModel;
        public AddRemoveGroupPage(GroupModel group, GroupTabPage tabpage)
        {
            InitializeComponent();
            // On Android with the dark theme requested, the background is forced to black; other
            // cases keep the XAML default.
            if (Xamarin.Forms.Device.RuntimePlatform == Device.Android && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                BackgroundColor = Color.Black;
            }
            _viewModel = new GroupMemberEditing.GroupMemberEditorViewModel();
            _group = group;
            // Starting with an empty list gives the bindings a non-null collection before any
            // search runs.
            _viewModel.Groups = new System.Collections.Generic.List<AddRemoveGroupModel>();
            _viewModel.Group = group;
            _tabpage = tabpage;
            BindingContext = _viewModel;
            _viewModel.HasNoRecords = false;
		}


		protected override void OnAppearing()
		{
			base.OnAppearing();
            Title = _group.Name;
			StackSearch.Focus();
            _tabpage.ShowHideNavigatioPage(false);
		}

		void OnSearch(object a, EventArgs e)
        {
            var search = a as SearchBar;
            _viewModel.HasNoRecords = false;
            // Only null or empty text clears the results; non-empty text changes nothing in this
            // handler.
            if (System.String.IsNullOrEmpty(search.Text))
            {
                _viewModel.Groups = new System.Collections.Generic.List<AddRemoveGroupModel>();
            }
		}

		async public void OnDelete(object sender, EventArgs e)
        {
            try { 
            var button = sender as Button;
            var item = button.CommandParameter as AddRemoveGroupModel;
            // The removal runs only after the user confirms; cancelling skips the directory call
            // and shows no further alert.
            if (await App.Current.MainPage.DisplayAlert(AppResources.MessageConfirm, AppResources.DoYouRealyWantTo + _viewModel.Group.Name + " Admin position For " + item.Name, AppResources.Yes, AppResources.Cancel))
            {
                if (ActiveDirectoryClient.DirectoryService.ModifyStringAttribute(Configuration.AppConfig.GetText62(), item.DistinguishedName, 1, _viewModel.Group.DistinguishedName))
                {
                    // The search reruns with the current text so the list reflects the change.
                    _viewModel.SearchGroupMembers(StackSearch.Text);//refresh items
                    await App.Current.MainPage.DisplayAlert(AppResources.Success, AppResources.SuccessfullyRemovePermission, "OK");
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert(AppResources.Error, AppResources.PleaseTryAgain, "OK");
                }
            }
            // Any exception, including a null button or item from a failed cast, is caught and
            // its message shown.
            item = null;
        } catch (Exception exe) {
                await App.Current.MainPage.DisplayAlert(AppResources.Error, exe.Message, "OK");
            }
		}

		async public void OnAdd(object sender, EventArgs e)
        {
            try { 
            var button = sender as Button;
            var item = button.CommandParameter as AddRemoveGroupModel;
            // Unlike OnDelete, adding asks for no confirmation before calling the directory.
            if (Branoza.Services.DirectoryHelper.ReplaceAttribute(Configuration.AppConfig.GetText62(), item.DistinguishedName, 0, _viewModel.Group.DistinguishedName))
            {
                _viewModel.SearchGroupMembers(StackSearch.Text);//refresh items
                await App.Current.MainPage.DisplayAlert(AppResources.Success, AppResources.SuccessfullyAddedPermission, "OK");
            }
            else
            {
                await App.Current.MainPage.DisplayAlert(AppResources.Error, AppResources.PleaseTryAgain, "OK");
            }
            } catch (Exception exe) {
                // As in OnDelete, a failed cast or directory error ends here with only its message
                // shown.
                await App.Current.MainPage.DisplayAlert(AppResources.Error, exe.Message, "OK");
            }

        }
    }
}
