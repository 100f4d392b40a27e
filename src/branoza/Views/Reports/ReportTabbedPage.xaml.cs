/*
 * Builds a reports screen with four tabs. Each tab is a navigation stack rooted at a
 * ReportListPage, which gets a list key and a reference back to this tabbed page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoza.Views.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportTabbedPage : TabbedPage
    {
        public ReportTabbedPage()
        {
            // XAML content loads first, so the tabs added below come after any children the XAML
            // declares.
            InitializeComponent();

            // Only Android in dark theme gets a black background. Other platforms and the light
            // theme keep the default.
            if(Device.RuntimePlatform == Device.Android && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                this.BackgroundColor = Color.Black;
            }

            // Each list gets its own NavigationPage, so every tab keeps a separate navigation
            // stack.
            var groupPage = new NavigationPage(new ReportListPage("groupReportList", this))
            {
                Title = "Группы",
                IconImageSource = "iconAndroidAccount"
            };
            this.Children.Add(groupPage);

            var computerPage = new NavigationPage(new ReportListPage("computerReportList", this))
            {
                Title = "Компьютеры",
                IconImageSource = "iconAndroidComputer"
            };
            this.Children.Add(computerPage);

            var userPage = new NavigationPage(new ReportListPage("userReportList", this))
            {
                Title = "Аккаунты",
                IconImageSource = "iconAndroidUser"
            };
            this.Children.Add(userPage);

            var otherPage = new NavigationPage(new ReportListPage("eventReportList", this))
            {
                Title = "События",
                IconImageSource = "iconAndroidOther"
            };
            // Tabs appear in the order they are added to Children.
            this.Children.Add(otherPage);

            this.Title = "Отчеты";
        }
    }
}
