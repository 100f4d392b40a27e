/*
 * Loading screen page whose background turns black only on UWP when the app's requested theme is
 * dark.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPage : ContentPage
    {
        public LoadingPage()
        {
            InitializeComponent();

            // Runs after InitializeComponent so it overrides any XAML background.
            if (Device.RuntimePlatform == Device.UWP && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                // DARK MODE OVERRIDES
                BackgroundColor = Color.Black;
            }
        }        
    }
}
