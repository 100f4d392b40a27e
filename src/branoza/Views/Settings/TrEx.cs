/*
 * Two Xamarin.Forms pages whose layouts are built in code. WebPages fills itself with one WebView
 * and loads the URL passed to its constructor. ReportListPage shows reports filtered by a type
 * string through a ReportListViewModel, and tapping a row either shows a toast at the top and
 * stops, or pushes a UserReportPage for that report. Both pages turn their background black when
 * the runtime platform equals a name read from the string table and the app theme is dark.
 */
using Acr.UserDialogs;
using branoza.Models.Reports;
using Reporting.ViewModels;
using Resources;
using Xamarin.Forms;

namespace branoza.Views.Settings
{
    public class WebPages : ContentPage
    {
        private WebView webView;

        public WebPages(string url)
        {
            // Must run before Source is set at the end of the constructor, since it creates the
            // webView field.
            this.InitializeComponent();
            if ((Device.RuntimePlatform
                        == StringTable.GetString2(808)
                        && (Application.Current.RequestedTheme == OSAppTheme.Dark)))
            {
                this.BackgroundColor = Color.Black;
            }
            // The string converts implicitly to a URL-based WebViewSource.
            this.webView.Source = url;
        }

        private void InitializeComponent()
        {
            WebView view = new WebView();
            this.webView = view;
            view.HorizontalOptions = LayoutOptions.FillAndExpand;
            view.VerticalOptions = LayoutOptions.FillAndExpand;
            this.Content = view;
        }
    }
}

namespace branoza.Views.Reports
{
    public class ReportListPage : ContentPage
    {
        private ReportTabbedPage tabbedPage;

        private ReportListViewModel viewModel;

        private ListView reportListView;

        public ReportListPage(string type, ReportTabbedPage tabPage)
        {
            this.InitializeComponent();
            if ((Device.RuntimePlatform
                        == StringTable.GetString2(808)
                        && (Application.Current.RequestedTheme == OSAppTheme.Dark)))
            {
                this.BackgroundColor = Color.Black;
            }
            this.tabbedPage = tabPage;
            this.viewModel = new ReportListViewModel();
            // The filtered list is stored before BindingContext is assigned, so the list's
            // bindings first resolve against the already-filtered ReportList.
            this.viewModel.ReportList = this.viewModel.FilterReports(type);
            BindingContext = this.viewModel;
        }

        protected override void OnAppearing()
        {
            NavigationPage.SetHasNavigationBar(this, true);
            base.OnAppearing();
            // Setting SelectedItem raises ItemSelected, so this passes through OnReportSelected,
            // which navigates only if this fresh model's Name is non-null.
            this.reportListView.SelectedItem = new ReportListModel();
        }

        /// <summary>
        /// Runs as an event handler, so it is async void and its awaited navigation cannot be
        /// awaited by the caller.
        /// </summary>
        private async void OnReportSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if ((e.SelectedItem != null))
            {
                ReportListModel report = ((ReportListModel)(e.SelectedItem));
                // Clearing the selection lets the same row be tapped again; it raises ItemSelected
                // with null, which the outer null check ignores.
                this.reportListView.SelectedItem = null;
                if (((report != null)
                            && (report.Name != null)))
                {
                    // First gate: purchase state differs from a string-table value and the
                    // report's Image matches one entry; the demo version skips it.
                    if (((App.isPurchased != StringTable.GetString2(2356))
                                && ((report.Image == StringTable.GetString2(24256)) && (App.demoVersion == false))))
                    {
                        ToastConfig lockedToast;
                        lockedToast = new ToastConfig(StringTable.GetString2(24298));
                        lockedToast.Position = ToastPosition.Top;
                        UserDialogs.Instance.Toast(lockedToast);
                        return;
                    }

                    // Second gate: nothing purchased at all and the Image matches another entry;
                    // again the demo version skips it.
                    if ((App.isPurchased == "")
                                && ((report.Image == StringTable.GetString2(24400)) && (App.demoVersion == false)))
                    {
                        ToastConfig notPurchasedToast;
                        notPurchasedToast = new ToastConfig(StringTable.GetString2(24434));
                        notPurchasedToast.Position = ToastPosition.Top;
                        UserDialogs.Instance.Toast(notPurchasedToast);
                        return;
                    }

                    NavigationPage.SetHasNavigationBar(this, true);
                    await Navigation.PushAsync(new UserReportPage(report));
                }
            }
        }

        public void SetReportList()
        {
        }

        private void OnListBindingContextChanged(object sender, System.EventArgs e)
        {
        }

        private void InitializeComponent()
        {
            ListView listView = new ListView();
            StackLayout layout = new StackLayout();
            this.reportListView = listView;
            layout.VerticalOptions = LayoutOptions.FillAndExpand;
            layout.HorizontalOptions = LayoutOptions.FillAndExpand;
            listView.SetBinding(ListView.SelectionModeProperty, StringTable.GetString2(24202));
            listView.HasUnevenRows = true;
            listView.BindingContextChanged += this.OnListBindingContextChanged;
            listView.SetBinding(ListView.ItemsSourceProperty, StringTable.GetString2(24232));
            listView.Footer = "";
            listView.ItemSelected += this.OnReportSelected;
            listView.VerticalOptions = LayoutOptions.Start;
            listView.ItemTemplate = new DataTemplate(this.CreateReportCell);
            layout.Children.Add(listView);
            this.Content = layout;
        }

        /// <summary>
        /// Called by the DataTemplate for each row: a bound image, a bound name label, and a fixed
        /// arrow that EndAndExpand pushes to the right edge.
        /// </summary>
        private object CreateReportCell()
        {
            Image reportImage = new Image();
            Label nameLabel = new Label();
            Image arrowImage = new Image();
            StackLayout row = new StackLayout();
            ViewCell cell = new ViewCell();
            row.Orientation = StackOrientation.Horizontal;
            row.VerticalOptions = LayoutOptions.FillAndExpand;
            row.Spacing = 10.0;
            row.Padding = new Thickness(10);
            reportImage.SetBinding(Image.SourceProperty, StringTable.GetString2(4328));
            reportImage.HeightRequest = 15.0;
            reportImage.HorizontalOptions = LayoutOptions.Start;
            row.Children.Add(reportImage);
            nameLabel.SetBinding(Label.TextProperty, StringTable.GetString2(3228));
            nameLabel.HorizontalOptions = LayoutOptions.Start;
            // Parses the alignment from an invariant string with the same converter that XAML
            // uses.
            nameLabel.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString(StringTable.GetString2(2172)));
            row.Children.Add(nameLabel);
            arrowImage.SetValue(Image.SourceProperty, new ImageSourceConverter().ConvertFromInvariantString(StringTable.GetString2(4362)));
            arrowImage.HeightRequest = 15.0;
            arrowImage.HorizontalOptions = LayoutOptions.EndAndExpand;
            row.Children.Add(arrowImage);
            cell.View = row;
            return cell;
        }
    }
}
