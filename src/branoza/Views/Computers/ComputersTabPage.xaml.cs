using branoza.Models.Computers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace branoza.Views.Computers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComputersTabPage 
    {
        ComputerModel _computer;
        public ComputersTabPage(ComputerModel computer)
        {
            InitializeComponent();
            if(Device.RuntimePlatform == Device.Android && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                this.BackgroundColor = Color.Black;
            }

            _computer = computer;
            var computerDetailsPage = new ComputersListDetailPage(computer, this);
            var computerAttributesPage = new ComputerAttributesPage(computer, this) { Title = "Attributes", IconImageSource = "ic_attributes" };

            var navigationPage = new NavigationPage(computerDetailsPage)
            {
                Title = "Servers",
                IconImageSource = "ic_server",
            };

            Children.Add(navigationPage);
            Children.Add(computerAttributesPage);


            CurrentPageChanged += OnTabbedPageCurrentPageChanged;
            Title = _computer.Name;
        }

        private void OnTabbedPageCurrentPageChanged(object sender, EventArgs e)
        {
            var index = Children.IndexOf(CurrentPage);
            ShowHideNavigatioPage(true);
        }

        public void ShowHideNavigatioPage(bool value)
        {
            NavigationPage.SetHasNavigationBar(this, value);
        }

        public async void GoBack()
        {
            await Navigation.PopAsync();
        }
    }
}
