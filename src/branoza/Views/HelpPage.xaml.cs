/*
 * Works like FeedbackPage: a web view loads the URL from string table entry 2678, with a black
 * page on the platform from entry 808 under the dark theme.
 */
namespace branoza.Views {
    /// <summary>
    ///HelpPage
    /// </summary>
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class HelpPage : global::Xamarin.Forms.ContentPage {
        
        public HelpPage() {
            this.InitializeComponent();
            this.webView.Source = global::Resources.StringTable.GetString2(2678);
            // Both tests must pass for black, and in any other case the background keeps the value
            // from the XAML.
            if ((Xamarin.Forms.Device.RuntimePlatform == global::Resources.StringTable.GetString2(808))) {
                if ((global::Xamarin.Forms.Application.Current.RequestedTheme == global::Xamarin.Forms.OSAppTheme.Dark)) {
                    this.BackgroundColor = Xamarin.Forms.Color.Black;
                }
            }
        }
    }
}
