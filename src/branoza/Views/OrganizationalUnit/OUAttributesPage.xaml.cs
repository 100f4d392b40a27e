/*
 * Shows an organizational unit's directory attributes: the constructor binds a fresh view model,
 * and each appearance fetches attributes by the unit's distinguished name into it.
 */
#region

using Xamarin.Forms;
using branoza.Models;
using branoza.Models.OrganizationalUnit;
using UserAttributes;
using DirectoryData;

#endregion

namespace branoza.Views.OrganizationalUnit
{
    public partial class OUAttributesPage : ContentPage
    {
        private OUTabPage _ouTabpage;
        private OusModel _ou;
        private AttributesViewModel _viewModel;

        public OUAttributesPage(OusModel ou, OUTabPage tabpage)
        {
            InitializeComponent();
            // The background is forced to black only on iOS in dark theme.
            if (Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == OSAppTheme.Dark)
                BackgroundColor = Color.Black;
            _ou = ou;
            _ouTabpage = tabpage;
            _viewModel = new AttributesViewModel();
            BindingContext = _viewModel;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs again on every appearance, not once at construction.
            var attributes = OrganizationalUnitService.GetEntryAttributes(_ou.DistinguishedName);
            _viewModel.Attributes = attributes;
        }
      
    }
}
