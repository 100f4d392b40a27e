namespace branoza.Views
{
    using ActiveDirectoryClient;
    using branoza.Models;
    using DirectReports;
    using Resources;
    using Xamarin.Forms;

    /// <summary>
    /// Page to display user direct reports page.
    /// </summary>
    public class DirectReportsPage : ContentPage
    {
        //// User information.
        public UserModel user;

        /// <summary>
        /// Specifies the tab page corresponding to this page.
        /// </summary>
        public UserTabbedPage TabPage;
        private DirectReportsViewModel ViewModel;

        /// <summary>
        /// List showing the direct reports.
        /// </summary>
        private ListView DirectReportsList;

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectReportsPage"/> class.
        /// </summary>
        /// <param name="_user">User.</param>
        /// <param name="_parentPage">Page to parent tab page.</param>
        public DirectReportsPage(UserModel _user, UserTabbedPage _parentPage)
        {
            this.InitializeComponent();
            // A black background is set only on the platform that this string names, and only
            // under the dark theme.
            if (Device.RuntimePlatform == StringTable.GetString2(808) && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                this.BackgroundColor = Color.Black;
            }

            this.user = _user;
            this.TabPage = _parentPage;
            // Starts with an empty list so the bindings have a non-null source before the first
            // load in OnAppearing.
            this.ViewModel = new DirectReportsViewModel { DirectReports = new System.Collections.Generic.List<DirectReportsModel>() };
            this.BindingContext = this.ViewModel;
            this.Title = StringTable.GetString2(15376);
        }

        /// <summary>
        /// Event is triggered when page appears on screen.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Reloads on every appearance, so returning to this page re-queries the directory and
            // replaces the list. The call runs synchronously on the UI thread.
            this.ViewModel.DirectReports = DirectoryService.GetDirectReports(this.user.SamAccountName);

            // The page can be built without a parent tab page, so the tab navigation is only
            // hidden when one was given.
            if (this.TabPage != null)
            {//// Hide Tab Page Navigation Buttons
                this.TabPage.ShowHideNavigatioPage(false);
            }
        }

        /// <summary>
        /// Builds the page layout.
        /// </summary>
        private void InitializeComponent()
        {
            var rootLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
            };

            //// Message shown when there are no direct reports.
            var emptyLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(5, 5, 5, 5),
            };
            emptyLayout.SetBinding(VisualElement.IsVisibleProperty, StringTable.GetString2(13308));
            emptyLayout.Children.Add(new Label { Text = StringTable.GetString2(15570) });
            rootLayout.Children.Add(emptyLayout);

            this.DirectReportsList = new ListView
            {
                Footer = string.Empty,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                MinimumHeightRequest = 40,
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(() =>
                {
                    var cell = new TextCell();
                    cell.SetBinding(TextCell.TextProperty, StringTable.GetString2(3228));
                    return cell;
                }),
            };
            this.DirectReportsList.SetBinding(ListView.ItemsSourceProperty, StringTable.GetString2(15620));
            rootLayout.Children.Add(this.DirectReportsList);

            this.Content = rootLayout;
        }
    }
}
