/*
 * Shows one directory user's details on a Xamarin.Forms page. Each time it appears, it fetches the
 * user's record by account name, copies the distinguished name onto the shared user model, and
 * rebuilds two headed groups exposed through listofUserDetail. Its buttons open the direct-reports
 * and user-action pages with the same user and parent page, and closing the action page reloads
 * the details.
 */
using System;
using System.Collections.Generic;
using ActiveDirectoryClient;
using branoza.Models;
using UserDetail;
using Xamarin.Forms;

namespace branoza.Views
{
    public partial class UserDetailsPage : ContentPage
    {
        /// <summary>
        /// Must be set before the page appears, because OnAppearing reads its account name.
        /// </summary>
        public UserModel user;
        private UserDetailViewModel viewModel;
        public UserTabbedPage parentPage;
        private List<UserDetailListList> userDetailGroups;

        public List<UserDetailListList> listofUserDetail
        {
            get { return userDetailGroups; }
            set
            {
                userDetailGroups = value;
                // Raises PropertyChanged on the page itself, not on the view model that serves as
                // BindingContext.
                OnPropertyChanged(nameof(listofUserDetail));
            }
        }

        public UserDetailsPage()
        {
            InitializeComponent();
            if (Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                BackgroundColor = Color.Black;
            }
            viewModel = new UserDetailViewModel();
            BindingContext = viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs synchronously on every appearance, so the data is fetched again whenever the
            // page returns to the front.
            UserDetailModel detail = DirectoryService.GetUserDetails(user.SamAccountName);
            user.DistinguishedName = detail.DistinguishedName;
            viewModel.UserDetail = detail;

            var nameGroup = new UserDetailListList
            {
                new UserDetailList { Title = viewModel.UserDetail.FirstName, Subtitle = "First Name" },
                new UserDetailList { Title = viewModel.UserDetail.LastName, Subtitle = "Last Name" }
            };
            nameGroup.Heading = "User Details";

            var organizationGroup = new UserDetailListList
            {
                new UserDetailList { Title = viewModel.UserDetail.Title, Subtitle = "Title" },
                new UserDetailList { Title = viewModel.UserDetail.Department, Subtitle = "Department" }
            };
            organizationGroup.Heading = "Organization";

            // Assigning a new list through the setter raises the change notification, which adding
            // to the existing list would not do.
            listofUserDetail = new List<UserDetailListList> { nameGroup, organizationGroup };
        }

        private async void OnGoToDirectReportsPage(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new DirectReportsPage(user, parentPage));
        }

        private async void OnUserActionsClicked(object sender, EventArgs e)
        {
            var actionPage = new UserActionPage(user, parentPage);
            actionPage.Disappearing += OnUserActionPageDisappearing;
            await Navigation.PushAsync(actionPage);
        }

        private void OnUserActionPageDisappearing(object sender, EventArgs e)
        {
            // Reloads the details directly after the action page closes, then unsubscribes so that
            // page does not hold this handler.
            OnAppearing();
            ((UserActionPage)sender).Disappearing -= OnUserActionPageDisappearing;
        }
    }
}
