/*
 * Shows the app's menu as a list backed by a view model whose items are loaded once at
 * construction, with every later appearance re-showing the list and resetting its selection.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.ComponentModel;
using MainMenu;
using branoza.Models;

namespace branoza.Views
{
    [DesignTimeVisible(false)]
    public partial class MenuPage : ContentPage
    {
        MainMenuViewModel ViewModel;
        MainPage RootPage => Application.Current.MainPage as MainPage;
        public MenuPage()
        {
            InitializeComponent();
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (Application.Current.RequestedTheme == OSAppTheme.Dark)
                    this.BackgroundColor = Color.Black;
            }
            ViewModel = new MainMenuViewModel();
            // Items are loaded before ItemsSource is assigned, so the list receives the loaded
            // collection.
            ViewModel.LoadMenuItems();
            BindingContext = ViewModel;
            LstMenuItem.ItemsSource = ViewModel.MenuItems;
            // Pages pushed from here show a blank back-button title.
            NavigationPage.SetBackButtonTitle(this, " ");
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            LstMenuItem.IsVisible = true;
            // Each appearance assigns a fresh HomeModel as the selection.
            LstMenuItem.SelectedItem = new HomeModel();
        }

    }
}
