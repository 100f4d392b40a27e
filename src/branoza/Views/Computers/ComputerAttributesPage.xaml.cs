/*
 * Shows a computer's directory attributes on a page bound to an attributes view model. The
 * constructor stores the computer and its parent tab page, then binds a fresh view model; every
 * time the page appears it looks up attributes by the computer's SamAccountName and hands them to
 * the view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoza.Views.Computers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComputerAttributesPage : ContentPage
    {
        ComputersTabPage parentpage;
        Models.Computers.ComputerModel ComputerModel;
        UserAttributes.AttributesViewModel viewModel;
        public ComputerAttributesPage(Models.Computers.ComputerModel computer, ComputersTabPage tabpage)
        {
            InitializeComponent();

            // Checked once at construction, so a later theme change does not update the
            // background.
            if (Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                BackgroundColor = Color.Black;
            }

            ComputerModel = computer;
            parentpage = tabpage;
            viewModel = new UserAttributes.AttributesViewModel();
            BindingContext = viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance without awaiting, so returning to the page reloads the
            // list.
            var attribs = ActiveDirectoryClient.DirectoryService.GetUserAttributes(ComputerModel.SamAccountName);
            viewModel.Attributes = attribs;
        }
    }
}
