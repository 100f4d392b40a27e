/*
 * Shows a user's directory attributes: the constructor binds a new view model, and each time the
 * page appears it fetches attributes for the assigned user and hands them to that view model.
 */
using System.Collections.Generic;
using Acr.UserDialogs;
using UserAttributes;
using branoza.Models;
using ActiveDirectoryClient;
using Xamarin.Forms;

namespace branoza.Views
{
    public partial class AttributesPage : ContentPage
    {
        private AttributesViewModel _viewModel;        
        public UserModel user;        
        
        public AttributesPage()
        {
            InitializeComponent();
            // Only iOS in dark theme gets an explicit black background.
            if (Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                BackgroundColor = Color.Black;
            }

            _viewModel = new AttributesViewModel();
            BindingContext = _viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so returning to the page reloads the list, and user must
            // be assigned beforehand.
            List<AttributesModel> attributes = DirectoryService.GetUserAttributes(user.SamAccountName);
            _viewModel.Attributes = attributes;
        }       
    }
}
