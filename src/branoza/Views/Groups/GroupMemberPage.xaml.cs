/*
 * Shows the members of one directory group and lets the user remove them. Each time the page
 * appears, it looks up the members by the group's SamAccountName and assigns them to the view
 * model bound as BindingContext. A member is removed either directly through OnDelete or through
 * the action sheet in OnMore. Both paths ask for confirmation, call
 * DirectoryService.ModifyStringAttribute with the member's and the group's distinguished names,
 * and reload the list on success.
 */
using System;
using branoza.Models.Groups;
using Configuration;
using DataServices;
using ActiveDirectoryClient;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GroupMemberList;

namespace branoza.Views.Groups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupMemberPage : ContentPage
    {
        /// <summary>
        /// The owning tab page. Its navigation bar is shown while this list is visible and hidden
        /// before the add page is pushed, which then uses this page's own bar.
        /// </summary>
        GroupTabPage groupsTabpage;
        GroupModel group;
        GroupMemberListViewModel vm;
        public GroupMemberPage(GroupModel group, GroupTabPage tabpage)
        {
            InitializeComponent();
            if (Device.RuntimePlatform == Device.Android && App.Current.RequestedTheme == OSAppTheme.Dark) this.BackgroundColor = Color.Black;
            this.group = group;
            this.groupsTabpage = tabpage;
            vm = new GroupMemberListViewModel();
            BindingContext = vm;

            // When the purchase flag is empty and demo mode is off, the content is dimmed and
            // disabled, the add item is disabled and the offline message is shown. Members are
            // still loaded in OnAppearing.
            if (App.isPurchased == "" && App.demoVersion == false)
            {
                GridContent.Opacity = 0.5;
                OfflineMessage.IsVisible = true;
                GridContent.IsEnabled = false;
                addToolbarMenu.IsEnabled = false;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reverses the bar swap done in addMember_Clicked, so coming back from the add page
            // restores the layout. The reload that follows picks up any members added there.
            NavigationPage.SetHasNavigationBar(this, false);
            groupsTabpage.ShowHideNavigatioPage(true);
            GetGroupMembers();
        }

        public void GetGroupMembers()
        {
            // Runs synchronously on the UI thread and replaces the whole Members collection rather
            // than editing it.
            var Gmembers = LdapGroupService.GetGroupMembers(group.SamAccountName);
            vm.Members = Gmembers;
        }

        async void addMember_Clicked(object sender, EventArgs e)
        {
            groupsTabpage.ShowHideNavigatioPage(false);
            NavigationPage.SetHasNavigationBar(this, true);
            await Navigation.PushAsync(new AddRemoveGroupPage(group, groupsTabpage));
        }

        public async void OnDelete(object sender, EventArgs e)
        {
            try
            {
                // Each row's button carries its GroupMemberModel as CommandParameter.
                Button button = sender as Button;
                var groupMember = button.CommandParameter as GroupMemberModel;
                bool answer = await Application.Current.MainPage.DisplayAlert("Confirm", "Really remove " + groupMember.Name + " from " + group.Name + "?", "Confirm", "Cancel");
                if (answer)
                {
                    // Only a true result reloads the list. False shows a generic error, and an
                    // exception shows its message from the catch block.
                    if (DirectoryService.ModifyStringAttribute(AppConfig.GetText62(), groupMember.DistinguishedName, 1, group.DistinguishedName))
                    {
                        GetGroupMembers();
                        await Application.Current.MainPage.DisplayAlert("SUCCESS", "Group member removed", "OK");
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("ERROR", "Something went wrong. Try again!", "OK");
                    }
                }
                groupMember = null;
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("ERROR", ex.Message, "OK");
            }
        }

        async void OnMore(object sender, EventArgs e)
        {
            try
            {
                // Only the answer "Remove" continues; any other answer ends without changes.
                string answer = await DisplayActionSheet("Group Member", "Cancel", "Remove");
                if (answer == "Cancel") return;
                if (answer == "Remove")
                {
                    Button button = sender as Button;
                    var groupMember = button.CommandParameter as GroupMemberModel;

                    bool confirm = await Application.Current.MainPage.DisplayAlert("Confirm", "Really remove " + groupMember.Name + " from " + group.Name + "?", "Confirm", "Cancel");
                    if (confirm)
                    {
                        // Same removal and reload steps as in OnDelete.
                        if (DirectoryService.ModifyStringAttribute(AppConfig.GetText62(), groupMember.DistinguishedName, 1, group.DistinguishedName))
                        {
                            GetGroupMembers();
                            await Application.Current.MainPage.DisplayAlert("SUCCESS", "Group member removed", "OK");
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("ERROR", "Something went wrong. Try again!", "OK");
                        }
                    }
                    groupMember = null;
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("ERROR", ex.Message, "OK");
            }
        }
    }
}
