/*
 * Shows the directory groups a user belongs to and lets the user be removed from one of them. The
 * constructor binds an empty list, and OnAppearing reloads the groups by the user's account name
 * each time the page is shown. For that reason, user and parentPage must be set before the page
 * appears. Both removal handlers ask for confirmation and call
 * DirectoryService.ModifyStringAttribute with a DELETE modification built from the user's and
 * group's distinguished names. They reload the list only when that call returns true.
 */
using System;
using Novell.Directory.Ldap;
using System.Collections.Generic;
using branoza.Models;
using ActiveDirectoryClient;
using Configuration;
using GroupViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace branoza.Views
{
    public partial class GroupsPage
    {
        #region Attributes
        /// <summary>
        /// Must be set by the caller before the page appears, because OnAppearing and
        /// NewGroup_Clicked both toggle its navigation bar.
        /// </summary>
        public UserTabbedPage parentPage;
        GroupListViewModel viewModel;
        /// <summary>
        /// Must be set before the page appears: SamAccountName drives the group lookup, and Name
        /// and DistinguishedName are used when removing.
        /// </summary>
        public UserModel user;
        #endregion
        #region Constructors
        public GroupsPage()
        {
            InitializeComponent();

            // Only iOS in dark mode gets a forced black background; every other case keeps the
            // XAML default.
            if (Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {// dark theme
                BackgroundColor = Color.Black;
            }
            viewModel = new GroupListViewModel();
            // Starts with an empty list so the binding has a non-null collection before the first
            // load in OnAppearing.
            viewModel.Groups = new List<GroupsModel>();
            BindingContext = viewModel;

            // Unless the purchase value equals one of the two plan identifiers or demo mode is on,
            // the groups area is dimmed and disabled, ToRit is shown and the new-group button is
            // disabled.
            if (App.isPurchased != "androidPlanOne" && App.isPurchased != "iOSPlanOne" && App.demoVersion == false)
            {
                MyGroupsSL.Opacity = 0.5;
                ToRit.IsVisible = true;
                MyGroupsSL.IsEnabled = false;
                NewGroup.IsEnabled = false;
            }
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reloading on every appearance means changes made on AddRemoveGroupPage show up after
            // navigating back.
            GetGroupsOfUser();
            NavigationPage.SetHasNavigationBar(this, false);
            parentPage.ShowHideNavigatioPage(true);
        }

        public void GetGroupsOfUser()
        {
            viewModel.Groups = DirectoryService.GetUserGroups(user.SamAccountName);
        }
        #endregion
        #region EventHandler
        private async void NewGroup_Clicked(object sender, EventArgs e)
        {
            // Reverses the two navigation-bar settings from OnAppearing, so the pushed page shows
            // this page's bar instead of the parent's.
            parentPage.ShowHideNavigatioPage(false);
            NavigationPage.SetHasNavigationBar(this, true);
            await Navigation.PushAsync(new AddRemoveGroupPage(user));
        }

        public async void OnDelete(object sender, System.EventArgs e)
        {
            try
            {
                var button = sender as Button;
                // The row's bound GroupsModel reaches the handler through the pressed button's
                // CommandParameter.
                var group = button.CommandParameter as GroupsModel;
                bool confirmed = await Application.Current.MainPage.DisplayAlert("Remove", "Do you want to remove " + user.Name + " from the group " + group.Name, "Remove", "Cancel");
                if (confirmed)
                {
                    // The attribute name comes from AppConfig. A false return gives the generic
                    // error, and the list is left unchanged.
                    if (DirectoryService.ModifyStringAttribute(AppConfig.GetText62(), user.DistinguishedName, LdapModification.DELETE, group.DistinguishedName))
                    {
                        GetGroupsOfUser();
                        await Application.Current.MainPage.DisplayAlert("Success", "The user was removed from the group.", "OK");
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "The operation could not be completed.", "OK");
                    }
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private async void GroupAction_Clicked(object sender, EventArgs e)
        {
            try
            {
                string action = await DisplayActionSheet("Groups", "Cancel", "Remove from group");
                // The sheet returns the chosen button's text. Any other result, such as a
                // dismissal, matches neither check and does nothing.
                if (action == "Cancel")
                {
                    return;
                }
                if (action == "Remove from group")
                {
                    var group = ((Button)sender).CommandParameter as GroupsModel;
                    bool confirmed = await Application.Current.MainPage.DisplayAlert("Remove from group", "Do you want to remove " + user.Name + " from the group " + group.Name, "Remove", "Cancel");
                    if (confirmed)
                    {
                        if (DirectoryService.ModifyStringAttribute(AppConfig.GetText62(), user.DistinguishedName, LdapModification.DELETE, group.DistinguishedName))
                        {
                            GetGroupsOfUser();
                            await Application.Current.MainPage.DisplayAlert("Success", "The user was removed from the group.", "OK");
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Error", "The operation could not be completed.", "OK");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
        }
        #endregion
    }
}
