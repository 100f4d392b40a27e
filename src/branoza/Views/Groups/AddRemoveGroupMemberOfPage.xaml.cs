/*
 * A Xamarin.Forms page lists groups relative to one chosen group and adds or removes a membership
 * link through DirectoryHelper.ReplaceAttribute. The constructor builds a GroupSearchViewModel,
 * which is the binding source and holds the result list. Each list row's button carries its
 * AddRemoveGroupModel as CommandParameter, and OnAdd or OnDelete reads it from there. After a
 * successful directory update, the handlers re-run SearchGroups with the current search text so
 * the list shows the change.
 */
using System;
using System.Collections.Generic;
using branoza.Models.Groups;
using Branoza.Services;
using Configuration;
using GroupMembership;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoza.Views.Groups
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddRemoveGroupMemberOfPage : ContentPage
    {
        private GroupTabPage GroupTabPage;
        private GroupModel Model;
        private GroupSearchViewModel PageModel;
        /// <summary>
        /// Starts with an empty Groups list and HasNoRecords false, so the page opens with no
        /// results and no empty-result state.
        /// </summary>
        public AddRemoveGroupMemberOfPage(GroupModel group, GroupTabPage tabpage)
        {
            InitializeComponent();
            // Only iOS in dark mode gets an explicit black background; other platforms keep the
            // page default.
            if (Device.RuntimePlatform == Device.iOS && Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                this.BackgroundColor = Xamarin.Forms.Color.Black;
            }
            PageModel = new GroupSearchViewModel();
            Model = group;
            PageModel.Groups = new List<AddRemoveGroupModel>();
            PageModel.Group = group;
            GroupTabPage = tabpage;
            BindingContext = PageModel;
            PageModel.HasNoRecords = false;
        }
        /// <summary>
        /// Runs on every appearance, so the title is reset, the search bar is refocused and the tab
        /// page's navigation is hidden again.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Title = Model.Name;
            searchbar.Focus();
            this.GroupTabPage.ShowHideNavigatioPage(false);
        }
        /// <summary>
        /// Clears stale results when the search box is emptied, by assigning a new empty list;
        /// non-empty text changes only reset HasNoRecords.
        /// </summary>
        void OnTextChanged(object sender, EventArgs e)
        {
            var search = (SearchBar)sender;
            this.PageModel.HasNoRecords = false;
            if (string.IsNullOrEmpty(search.Text))
            {
                this.PageModel.Groups = new List<AddRemoveGroupModel>();
            }
        }
        /// <summary>
        /// Asks for confirmation, then passes 1 to ReplaceAttribute; a false result ends without a
        /// message, and any exception is shown as an error alert.
        /// </summary>
        public async void OnDelete(object sender, EventArgs e)
        {
            try
            {
                var button = sender as Button;
                var parentValue = button.CommandParameter as AddRemoveGroupModel;
                bool answer = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Remove", "Remove user " + this.PageModel.GroupDetail.Name + "? from " + parentValue.Name, "Remove", "No");
                if (answer)
                {
                    if (DirectoryHelper.ReplaceAttribute(AppConfig.GetText62(), this.PageModel.GroupDetail.DistinguishedName, 1, parentValue.DistinguishedName))
                    {
                        this.PageModel.SearchGroups(this.searchbar.Text);
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Confirmation", "User updated", "OK");
                    }
                }
                parentValue = null;
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
        }
        /// <summary>
        /// Works like OnDelete but passes 0 and asks for no confirmation.
        /// </summary>
        public async void OnAdd(object sender, EventArgs e)
        {
            try
            {
                var button = sender as Button;
                var parentValue = button.CommandParameter as AddRemoveGroupModel;
                if (DirectoryHelper.ReplaceAttribute(AppConfig.GetText62(), this.PageModel.GroupDetail.DistinguishedName, 0, parentValue.DistinguishedName))
                {
                    this.PageModel.SearchGroups(this.searchbar.Text);
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Confirmation", "User updated", "OK");
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
        }
    }
}
