/*
 * Shows the details of one directory group and lets the user delete it or move it. Each time the
 * page appears, it loads the group's detail by SamAccountName, fills the header labels, keeps the
 * detail in the view model and rebuilds the sectioned list from it. The delete handlers then read
 * Name and DistinguishedName from that stored detail, so they rely on OnAppearing having run
 * first. The move handlers hand _group to MoveGroupPage, whose DistinguishedName was refreshed
 * from the latest detail.
 */
using System;
using System.Collections.ObjectModel;
using branoza.Models.Groups;
using branoza.Views.Groups;
using Branoza.Services;
using GroupDetails;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoza.Views.Groups
{
    public partial class GroupDetailListPage : ContentPage
    {
        /// <summary>
        /// The hosting tab page: its navigation bar is shown while this page is visible, hidden
        /// before MoveGroupPage is pushed, and GoBack is called on it after a successful delete.
        /// </summary>
        GroupTabPage _tabPage;
        ObservableCollection<GroupDetailListList> _listMenu = new ObservableCollection<GroupDetailListList>();
        /// <summary>
        /// Builds the menu sections, and listMenu is reassigned to its MenuItems after every
        /// rebuild.
        /// </summary>
        GroupDetailListList _listMenuAll;
        bool _firstTime;
        GroupModel _group;
        /// <summary>
        /// Detail is assigned only in OnAppearing, and both delete paths read it.
        /// </summary>
        GroupDetailViewModel _viewModel;

        public ObservableCollection<GroupDetailListList> listMenu
        {
            get { return _listMenu; }
            set { _listMenu = value; }
        }

        /// <summary>
        /// Shows the parameterless default menu items until OnAppearing supplies the group's data.
        /// </summary>
        public GroupDetailListPage(GroupModel group, GroupTabPage tabpage)
        {
            _firstTime = true;
            InitializeComponent();

            if (Device.RuntimePlatform == Device.iOS)
            {
                if (Application.Current.RequestedTheme == OSAppTheme.Dark)
                {
                    BackgroundColor = Color.Black;
                }
            }
            _listMenuAll = new GroupDetailListList();
            _listMenuAll.setMenuItems();

            listMenu = _listMenuAll.MenuItems;
            // Lets the XAML bindings resolve listMenu against this page.
            BindingContext = this;

            lstView.ItemsSource = listMenu;

            _group = group;
            _tabPage = tabpage;
            _viewModel = new GroupDetailViewModel();
        }
        /// <summary>
        /// Runs on every appearance, including the return from MoveGroupPage, so the labels and
        /// menu are reloaded and the navigation bars are set back to the reverse of what the move
        /// handlers set.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            NavigationPage.SetHasNavigationBar(this, false);
            _tabPage.ShowHideNavigatioPage(true);

            GroupDetailModel vDetailModel = DataServices.LdapGroupService.GetGroupDetail(_group.SamAccountName);
            _viewModel.Detail = vDetailModel;

            imgType.Source = vDetailModel.GroupTypeImage;
            lbl_name.Text = vDetailModel.Name;
            lbl_nr_member.Text = vDetailModel.NoOfMembers;
            lbl_type.Text = vDetailModel.GroupType;
            lbl_scope.Text = vDetailModel.GroupScope;
            lbl_description.Text = vDetailModel.Description;

            refresh_ListMenu();

            lstView.IsVisible = true;
            lstView.SelectedItem = new GroupDetailList();
            _firstTime = false;
        }
        /// <summary>
        /// Fetches the detail again, separately from OnAppearing, and copies its DistinguishedName
        /// onto _group so that a later move receives the current value.
        /// </summary>
        private void refresh_ListMenu()
        {
            GroupDetailModel vDetailModel = DataServices.LdapGroupService.GetGroupDetail(_group.SamAccountName);
            _group.DistinguishedName = vDetailModel.DistinguishedName;

            _listMenuAll.setMenuItems(vDetailModel);

            listMenu = _listMenuAll.MenuItems;
            BindingContext = this;

            // The list sits inside a ScrollView, so it is given an explicit height of 100 per row
            // of all sections plus one spare row; four rows give 500.
            lstView.HeightRequest = 100 * (listMenu.Sum(section => section.Count) + 1);
            lstView.ItemsSource = listMenu;
        }

        /// <summary>
        /// "Warning" is the accept button, so answer is true only when it is tapped. If
        /// DirectoryHelper.Delete returns false, the page stays put without a message.
        /// </summary>
        async void DeleteGroup(object sender, EventArgs e)
        {
            bool answer = await Application.Current.MainPage.DisplayAlert("Warning", "Do you really want to delete group:\n" + _viewModel.Detail.Name, "Warning", "Cancel");
            if (answer)
            {
                if (DirectoryHelper.Delete(_viewModel.Detail.DistinguishedName))
                {
                    _viewModel.Detail.IsDeleted = true;
                    _tabPage.GoBack();
                }
            }
        }

        /// <summary>
        /// Swaps the navigation bars the opposite way to OnAppearing before pushing the move page.
        /// </summary>
        async void MoveGroup(object sender, EventArgs e)
        {
            _tabPage.ShowHideNavigatioPage(false);
            NavigationPage.SetHasNavigationBar(this, true);
            await Navigation.PushAsync(new MoveGroupPage(_group, _tabPage));
        }

        /// <summary>
        /// The returned string is compared with the button texts, so any other result matches no
        /// branch and does nothing. Unlike the separate handlers, exceptions from either action end
        /// in an error alert.
        /// </summary>
        async void actionSheetGroup(object sender, EventArgs e)
        {
            try
            {
                // "Delete" is passed as the destruction button and "Move" as the only other
                // choice.
                string action = await DisplayActionSheet("Menu", "Cancel", "Delete", "Move");

                if (action == "Cancel")
                    return;
                if (action == "Delete")
                {
                    bool answer = await Application.Current.MainPage.DisplayAlert("Warning", "Do you really want to delete group:\n" + _viewModel.Detail.Name, "Warning", "Cancel");
                    if (answer)
                    {
                        if (DirectoryHelper.Delete(_viewModel.Detail.DistinguishedName))
                        {
                            _viewModel.Detail.IsDeleted = true;
                            _tabPage.GoBack();
                        }
                    }
                }
                else if (action == "Move")
                {
                    _tabPage.ShowHideNavigatioPage(false);
                    NavigationPage.SetHasNavigationBar(this, true);
                    await Navigation.PushAsync(new MoveGroupPage(_group, _tabPage));
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
        }
    }
}
