/*
 * Builds a XAML-compiled page; on iOS under the dark system theme, it sets a black background.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsPage : ContentPage
    {
        public TermsPage()
        {
            InitializeComponent();
            // This is checked only once, at construction, so a later theme change leaves the
            // background as set here.
            if (Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                this.BackgroundColor = Color.Black;
            }
        }
    }
}
