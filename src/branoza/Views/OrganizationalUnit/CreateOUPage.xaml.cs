/*
 * Collects a name and location for a new organizational unit through a DirectoryEntry view model,
 * which the constructor creates and binds to the page. The constructor fills the location from its
 * argument or from the login's base schema. The create button validates the fields, sends the
 * entry to OrganizationalUnitService, and on success shows an alert and returns to the previous
 * page.
 */
using Directory.Entries;
using DirectoryData;
using System;
using Xamarin.Forms;

namespace branoza.Views.OrganizationalUnit
{
    public partial class CreateOUPage : ContentPage
    {
        /// <summary>
        /// Bound as BindingContext, so XAML bindings write user input here, and CreateOUClicked
        /// sends this same object to the service.
        /// </summary>
        DirectoryEntry mViewModel;
        public CreateOUPage(string defaultou = null)
        {
            InitializeComponent();

            //Fix dark theme colors on iOS
            if (Device.RuntimePlatform == Device.iOS && Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                this.BackgroundColor = Color.Black;
                this.OUTableView.BackgroundColor = Color.Black;
            }

            mViewModel = new DirectoryEntry();
            BindingContext = mViewModel;

            //Edit the title
            this.Title = "Create new Organizational Unit";

            // A null or empty argument falls back to App.LoginViewModel.BaseSchema as the starting
            // location.
            if (string.IsNullOrEmpty(defaultou))
                mViewModel.OU = App.LoginViewModel.BaseSchema;
            else
                mViewModel.OU = defaultou;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// If CreateEntry returns false, no alert appears and the page stays open.
        /// </summary>
        public async void CreateOUClicked(object sender, EventArgs e)
        {
            //Validating the input fields
            if (ValidateCreateOU())
            {

                //Making the call to create the OU.
                if (OrganizationalUnitService.CreateEntry(mViewModel))
                {

                    //OU created! We show an alert
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Create Organizational Unit", "Creation request for the Organizational Unit generated.", "Accept");

                    //Redirection to the previous page
                    await Navigation.PopAsync();

                }




            }

        }

        /// <summary>
        /// Stops at the first failing field and shows one alert; because of Trim, a whitespace-only
        /// name or location counts as empty.
        /// </summary>
        public bool ValidateCreateOU()
        {
            if (string.IsNullOrEmpty(mViewModel.Name) || string.IsNullOrEmpty(mViewModel.Name.Trim()))
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Incorrect Input", "You need to define a name for the organizational unit object.", "Accept");
                return false;
            }
            else if (string.IsNullOrEmpty(mViewModel.OU) || string.IsNullOrEmpty(mViewModel.OU.Trim()))
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Incorrect Input", "You need to define a location for the organizational unit object.", "Accept");
                return false;
            }

            else
            {
                return true;
            }
        }
    }
}
