/*
 * Shows a page with no content of its own; on iOS under the dark system theme its background is
 * set to black, otherwise the XAML styling stands.
 */
using System.Runtime.ConstrainedExecution;
using System.Security.Principal;
using System.Windows;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmptyPage : ContentPage
    {
        public EmptyPage()
        {
            InitializeComponent();
            if (Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                BackgroundColor = Color.Black;
            }
        }
    }
}
