/*
 * Runs a master-detail shell in which picking a menu entry replaces the detail pane with a new
 * page. The constructor opens the menu and subscribes to the menu list's selection. The handler
 * maps the selected item's Action string to a freshly built page, then closes the menu.
 */
using branoza.Models;
using branoza.Models.Browse;
using branoza.Views.Browse;
using branoza.Views.Computers;
using branoza.Views.Groups;
using branoza.Views.OrganizationalUnit;
using branoza.Views.Reports;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoza.Views
{
    [DesignTimeVisible(false)]
    public partial class MainPage : MasterDetailPage
    {
        Dictionary<int, NavigationPage> MenuPages = new Dictionary<int, NavigationPage>();

        public MainPage()
        {
            InitializeComponent();

#pragma warning disable XAMEX02 // Device.RuntimePlatform is not supported with the AppTheme feature. You should use RequestedTheme instead.
            // Only Android in dark theme gets a forced black background; other platforms keep the
            // default.
            if (Device.RuntimePlatform == Device.Android && Application.Current.RequestedTheme == OSAppTheme.Dark)
#pragma warning restore XAMEX02 // Device.RuntimePlatform is not supported with the AppTheme feature. You should use RequestedTheme instead.
            {
                BackgroundColor = Color.Black;
            }

            MasterBehavior = MasterBehavior.Default;
            // The menu starts open, so the user sees it first.
            IsPresented = true;

            Menu.LstMenuItem.ItemSelected += LstMenuItem_ItemSelected;

            NavigationPage.SetHasNavigationBar(this, false);
        }

        private void LstMenuItem_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null below raises ItemSelected again with a null item, and
            // this guard ends that second call.
            if (e.SelectedItem == null) return;

            var x = (HomeModel)e.SelectedItem;
            // Clearing the selection lets the same entry be chosen again, since ItemSelected fires
            // only when the selection changes.
            Menu.LstMenuItem.SelectedItem = null;

            BrowseModel model;
            switch (x.Action)
            {
                case "users":
                    Detail = new NavigationPage(new UsersPage());
                    break;
                case "computers":
                    Detail = new NavigationPage(new ComputersPage());
                    break;
                case "groups":
                    Detail = new NavigationPage(new Groups.GroupsPage());
                    break;
                case "browse":
                    model = new BrowseModel();
                    // Browsing starts at the base schema and domain held by the login view model.
                    model.DistinguishedName = App.LoginViewModel.BaseSchema;
                    model.CanonicalName = App.LoginViewModel.BaseDomain;
                    Detail = new NavigationPage(new BrowsePage(model));
                    break;
                case "ous":
                    Detail = new NavigationPage(new OUsPage());
                    break;
                case "reports":
                    // The reports page is assigned directly, without a NavigationPage around it.
                    Detail = new ReportTabbedPage();
                    break;
                case "settings":
                    Detail = new NavigationPage(new SettingsPage());
                    break;
                default:
                    // An unknown action returns early, leaving both the detail page and the open
                    // menu as they were.
                    return;
            }

            IsPresented = false;
        }
    }
}
