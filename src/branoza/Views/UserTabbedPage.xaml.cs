/*
 * Shows one user across tabbed child pages: the constructor gives the same user to four children
 * and this page as parent to three, and switching tabs shows the navigation bar again.
 */
using System;
using branoza.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserTabbedPage : TabbedPage
    {
        UserModel user;
        public UserTabbedPage(UserModel user)
        {
            InitializeComponent();
            // On iOS in dark theme, the page background is set to black.
            if (Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                this.BackgroundColor = Color.Black;
            }
            this.user = user;
            // These child fields come from the XAML, so they are only set after
            // InitializeComponent has run.
            detailsPage.user = user;
            detailsPage.parentPage = this;
            attributesPage.user = user;
            usersPage.user = user;
            usersPage.parentPage = this;
            groupsPage.user = user;
            groupsPage.parentPage = this;

            // Any tab change calls ShowHideNavigatioPage(true), which undoes an earlier call with
            // false.
            this.CurrentPageChanged += UserTabbedPage_CurrentPageChanged;
            Title = user.Name;
        }
        private void UserTabbedPage_CurrentPageChanged(object sender, EventArgs e)
        {
            ShowHideNavigatioPage(true);
        }
        public void ShowHideNavigatioPage(bool value)
        {
            NavigationPage.SetHasNavigationBar(this, value);
        }
        /// <summary>
        /// Removes this page from the navigation stack.
        /// </summary>
        public async void GoBack()
        {
            await Navigation.PopAsync();
        }
    }
}
