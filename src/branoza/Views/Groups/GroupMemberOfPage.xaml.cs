/*
 * Shows, for one group, the entries that LdapGroupService.GetGroupMemberEntries returns for its
 * SamAccountName, and lets the user remove the group from any of them. The list lives in a
 * GroupMembersViewModel that is the page's binding context, so assigning its Members property is
 * how each reload reaches the view. OnAppearing hides this page's bar, shows the tab page's
 * navigation and reloads, so coming back from the add page refreshes the list. OnDelete and
 * OnClick ask for confirmation, call DirectoryHelper.ReplaceAttribute with the group's
 * distinguished name and the chosen entry's, and reload only when that call returns true.
 */
using branoza.Models.Groups;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoza.Views.Groups
{


    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupMemberOfPage : ContentPage
    {
        GroupModel Group;
        GroupTabPage Tabpage;
        /// <summary>
        /// Created once in the constructor; later reloads replace only its Members list.
        /// </summary>
        GroupMembers.GroupMembersViewModel Principal;

        public GroupMemberOfPage(GroupModel group, GroupTabPage tabpage)
        {
            InitializeComponent();

            if (Device.RuntimePlatform == Device.iOS && Xamarin.Forms.Application.Current.RequestedTheme == Xamarin.Forms.OSAppTheme.Dark)
            {
                BackgroundColor = Color.Black;
            }


            Group = group;
            Tabpage = tabpage;
            Principal = new GroupMembers.GroupMembersViewModel();
            BindingContext = Principal;

            // Because && binds tighter than ||, the add controls are locked when isPurchased
            // matches neither purchased value, or whenever demoVersion is true; for example
            // "purchased_ios" with demoVersion false leaves them enabled.
            if (App.isPurchased != "purchased" && App.isPurchased != "purchased_ios" || App.demoVersion == true)
            {
                this.stackaddgroup.Opacity = 0.5f;
                this.stackRequirePremium.IsVisible = true;
                this.stackaddgroup.IsEnabled = false;
                addbutton.IsEnabled = false;
            }
        }

        async void OnAdd(object sender, EventArgs e)
        {

            // Hands navigation to this page's own bar before pushing, the reverse of what
            // OnAppearing sets when the user returns.
            Tabpage.ShowHideNavigatioPage(false);
            NavigationPage.SetHasNavigationBar(this, true);
            await Navigation.PushAsync(new AddRemoveGroupMemberOfPage(Group, Tabpage));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            NavigationPage.SetHasNavigationBar(this, false);
            Tabpage.ShowHideNavigatioPage(true);

            GetGroupMemberOf();
        }

        public void GetGroupMemberOf()
        {
            List<GroupMemberModel> lstGroupMemberOf = new List<GroupMemberModel>();
            lstGroupMemberOf = DataServices.LdapGroupService.GetGroupMemberEntries(Group.SamAccountName);


            // Replaces the whole list on each reload rather than editing the existing one.
            Principal.Members = lstGroupMemberOf;

        }

        public async void OnDelete(object sender, EventArgs e)
        {
            try
            {
                Button button = sender as Button;
                // The row's button carries its GroupMemberModel as CommandParameter; a null sender
                // or parameter throws a NullReferenceException, which the catch shows as an error
                // alert.
                var ES = button.CommandParameter as GroupMemberModel;
                bool answer = await Application.Current.MainPage.DisplayAlert("Remove", "Remove " + Group.Name + " from " + ES.Name, "Remove", "Cancel");
                if (answer == true)
                {
                    // Runs only after the user confirms; on a false return nothing reloads and no
                    // message appears.
                    if (Branoza.Services.DirectoryHelper.ReplaceAttribute(Configuration.AppConfig.GetText62(), Group.DistinguishedName, 1, ES.DistinguishedName))
                    {
                        GetGroupMemberOf();
                        await Application.Current.MainPage.DisplayAlert("Remove successful", "Group removed from computer", "Ok");
                    }
                }
            }
            catch (Exception ex) 
            {
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "Ok");
            }

        }

        async void OnClick(object sender, System.EventArgs e)
        {
           try
            {
                Button button = (Button)sender;
                // The sheet offers only Remove, so any other result, including null when it is
                // dismissed, falls through without action.
                string action = await DisplayActionSheet("Select", "Cancel", "Remove");

                if (action == "Cancel")
                {
                    //Nothing
                }
                else if (action == "Remove")
                {
                    var ES = button.CommandParameter as GroupMemberModel;
                    bool answer = await Application.Current.MainPage.DisplayAlert("Remove", "Remove " + Group.Name + " from " + ES.Name, "Remove", "Cancel");
                    if (answer == true)
                    {
                        // Same removal path as OnDelete, reached through the action sheet instead
                        // of a direct button.
                        if (Branoza.Services.DirectoryHelper.ReplaceAttribute(Configuration.AppConfig.GetText62(), Group.DistinguishedName, 1, ES.DistinguishedName))
                        {
                            GetGroupMemberOf();
                            await Application.Current.MainPage.DisplayAlert("Remove successful", "Group removed from computer", "Ok");
                        }
                    }
                }
            }
            catch(Exception ex) 
            {
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "Ok");
            }
        }
    }
}
