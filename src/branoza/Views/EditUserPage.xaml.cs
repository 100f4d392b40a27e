/*
 * A page for editing one directory user's profile, backed by a UserProfile view model that serves
 * as the page's binding context. The constructor stores the user model and the owning tabbed page
 * and creates an empty view model. Each time the page appears, the user's details are looked up by
 * SamAccountName and copied into that view model. EditUserClicked then validates the fields in a
 * fixed order, asks for confirmation, passes the same view model to DirectoryService.UpdateUser
 * and, on success, pops the navigation stack through the tabbed page.
 */
using System;
using ActiveDirectoryClient;
using UserDirectory;
using Xamarin.Forms;

namespace branoza.Views
{
    public partial class EditUserPage : ContentPage
    {
        /// <summary>
        /// Holds every editable value; the form edits it through binding and the same instance is
        /// sent to UpdateUser, so changes reach the update only through this object.
        /// </summary>
        UserProfile viewModel;
        /// <summary>
        /// Supplied by the caller; used on appearing and for popping navigation after a successful
        /// save.
        /// </summary>
        UserTabbedPage tabbedPage;
        /// <summary>
        /// Only its SamAccountName is read, as the lookup key in OnAppearing.
        /// </summary>
        Models.UserModel userModel;
        /// <summary>
        /// Replaced by a fresh lookup on every appearance.
        /// </summary>
        Models.UserDetailModel userDetails;
        public EditUserPage(Models.UserModel userModel, UserTabbedPage tabPage)
        {
            InitializeComponent();

            // Only iOS in dark theme gets black page and table backgrounds; other platforms and
            // themes keep the defaults.
            if (Device.RuntimePlatform == Device.iOS && Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                this.BackgroundColor = Xamarin.Forms.Color.Black;
                tableView.BackgroundColor = Xamarin.Forms.Color.Black;
            }

            this.userModel = userModel;
            tabbedPage = tabPage;
            // Starts empty, and its fields stay unset until OnAppearing copies in a found user.
            viewModel = new UserProfile();
            this.BindingContext = viewModel;
            this.Title = "Edit User";
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            tabbedPage.ShowHideNavigatioPage(false);
            // This runs on every appearance, not just the first, so coming back to this page
            // reloads the stored values and overwrites any unsaved edits in the view model.
            userDetails = DirectoryService.GetUserDetails(userModel.SamAccountName);
            // A null result, or one without a DistinguishedName, leaves the view model untouched;
            // on a first appearance it stays empty, so validation then stops a save at First Name.
            if(userDetails != null && !string.IsNullOrEmpty(userDetails.DistinguishedName))
            {
                viewModel.FirstName = userDetails.FirstName;
                viewModel.LastName = userDetails.LastName;
                viewModel.Initials = userDetails.Initials;
                viewModel.DisplayName = userDetails.DisplayName;
                viewModel.Description = userDetails.Description;
                viewModel.Email = userDetails.Email;
                viewModel.Mobile = userDetails.Mobile;
                viewModel.Phone = userDetails.Phone;
                viewModel.Title = userDetails.Title;
                viewModel.Department = userDetails.Department;
                viewModel.Company = userDetails.Company;
                viewModel.Manager = userDetails.Manager;
                viewModel.Office = userDetails.Office;
                viewModel.Street = userDetails.Street;
                viewModel.POBox = userDetails.POBox;
                viewModel.City = userDetails.City;
                viewModel.State = userDetails.State;
                viewModel.Country = userDetails.Country;
                viewModel.Zip = userDetails.Zip;
                // NTLogonName is stored as SamAccountName; this value and DistinguishedName are
                // not checked by ValidateEditUser, but they travel to UpdateUser with the rest of
                // the model.
                viewModel.SamAccountName = userDetails.NTLogonName;
                viewModel.DistinguishedName = userDetails.DistinguishedName;
            }
        }

        /// <summary>
        /// Runs as async void because it is an event handler; any exception thrown by UpdateUser or
        /// by the success alert is caught below and shown with its message.
        /// </summary>
        public async void EditUserClicked(object sender, EventArgs e)
        {
            if (ValidateEditUser())
            {
                // With accept and cancel buttons, DisplayAlert returns true only when "Yes" is
                // tapped; "No" ends the handler with nothing changed.
                var result = await Application.Current.MainPage.DisplayAlert("Edit User", "Do you want to Edit this user?", "Yes", "No");
                if (result == true)
                {
                    try
                    {
                        // A false result ends the handler without any message, and the page stays
                        // open with the edits intact.
                        if (!DirectoryService.UpdateUser(viewModel)) return;
                        await Application.Current.MainPage.DisplayAlert("Edit User", "Successfully updated user.", "Ok");
                        // Pops through the tabbed page's Navigation, which takes the user back
                        // from this page.
                        tabbedPage.Navigation.PopAsync();
                    }
                    catch (Exception ex)
                    {
                        await Application.Current.MainPage.DisplayAlert("Edit User", "Error: " + ex.Message, "Ok");
                    }
                }
            }
        }
        /// <summary>
        /// Replaces a null or empty value with "" in the same 18 text fields that validation
        /// checks; Manager, SamAccountName and DistinguishedName are not touched.
        /// </summary>
        public void SetModelEmptyIfNull()
        {
            viewModel.FirstName = SetValueToEmptyIfNull(viewModel.FirstName);
            viewModel.LastName = SetValueToEmptyIfNull(viewModel.LastName);
            viewModel.Initials = SetValueToEmptyIfNull(viewModel.Initials);
            viewModel.DisplayName = SetValueToEmptyIfNull(viewModel.DisplayName);
            viewModel.Description = SetValueToEmptyIfNull(viewModel.Description);
            viewModel.Email = SetValueToEmptyIfNull(viewModel.Email);
            viewModel.Mobile = SetValueToEmptyIfNull(viewModel.Mobile);
            viewModel.Phone = SetValueToEmptyIfNull(viewModel.Phone);
            viewModel.Title = SetValueToEmptyIfNull(viewModel.Title);
            viewModel.Department = SetValueToEmptyIfNull(viewModel.Department);
            viewModel.Company = SetValueToEmptyIfNull(viewModel.Company);
            viewModel.Office = SetValueToEmptyIfNull(viewModel.Office);
            viewModel.Street = SetValueToEmptyIfNull(viewModel.Street);
            viewModel.POBox = SetValueToEmptyIfNull(viewModel.POBox);
            viewModel.City = SetValueToEmptyIfNull(viewModel.City);
            viewModel.State = SetValueToEmptyIfNull(viewModel.State);
            viewModel.Country = SetValueToEmptyIfNull(viewModel.Country);
            viewModel.Zip = SetValueToEmptyIfNull(viewModel.Zip);
        }
        /// <summary>
        /// Null and "" both come back as ""; any other string, including one made only of spaces
        /// such as "  ", is returned unchanged.
        /// </summary>
        public string SetValueToEmptyIfNull(string value)
        {
            if (string.IsNullOrEmpty(value))
                value = "";
            return value;
        }
        /// <summary>
        /// Checks the 18 fields in a fixed order and alerts only on the first failing one, so a
        /// click shows at most one message. The alerts are not awaited, so false comes back while
        /// the alert is still showing. Manager is not checked.
        /// </summary>
        public bool ValidateEditUser()
        {
            // IsNullOrEmpty runs first so Trim is never called on null; the Trim check also
            // rejects whitespace-only input, because "   " trims to "".
            if (string.IsNullOrEmpty(viewModel.FirstName) || string.IsNullOrEmpty(viewModel.FirstName.Trim()))
            {
                Application.Current.MainPage.DisplayAlert("Attention", "First Name cannot be empty.", "OK");
            }
            else if (string.IsNullOrEmpty(viewModel.LastName) || string.IsNullOrEmpty(viewModel.LastName.Trim()))
            {
                Application.Current.MainPage.DisplayAlert("Attention", "Last Name cannot be empty.", "OK");
            }
            else if (string.IsNullOrEmpty(viewModel.Initials) || string.IsNullOrEmpty(viewModel.Initials.Trim()))
            {
                Application.Current.MainPage.DisplayAlert("Attention", "Initials cannot be empty.", "OK");
            }
            else if (string.IsNullOrEmpty(viewModel.DisplayName) || string.IsNullOrEmpty(viewModel.DisplayName.Trim()))
            {
                Application.Current.MainPage.DisplayAlert("Attention", "Display Name cannot be empty.", "OK");
            }
            else if (string.IsNullOrEmpty(viewModel.Description) || string.IsNullOrEmpty(viewModel.Description.Trim()))
            {
                Application.Current.MainPage.DisplayAlert("Attention", "Description cannot be empty.", "OK");
            }
            else if (string.IsNullOrEmpty(viewModel.Email) || string.IsNullOrEmpty(viewModel.Email.Trim()))
            {
                Application.Current.MainPage.DisplayAlert("Attention", "Email cannot be empty.", "OK");
            }
            else if (string.IsNullOrEmpty(viewModel.Mobile) || string.IsNullOrEmpty(viewModel.Mobile.Trim()))
            {
                Application.Current.MainPage.DisplayAlert("Attention", "Mobile cannot be empty.", "OK");
            }
            else if (string.IsNullOrEmpty(viewModel.Phone) || string.IsNullOrEmpty(viewModel.Phone.Trim()))
            {
                Application.Current.MainPage.DisplayAlert("Attention", "Phone cannot be empty.", "OK");
            }
            else if (string.IsNullOrEmpty(viewModel.Title) || string.IsNullOrEmpty(viewModel.Title.Trim()))
            {
                Application.Current.MainPage.DisplayAlert("Attention", "Title cannot be empty.", "OK");
            }
            else if (string.IsNullOrEmpty(viewModel.Department) || string.IsNullOrEmpty(viewModel.Department.Trim()))
            {
                Application.Current.MainPage.DisplayAlert("Attention", "Department cannot be empty.", "OK");
            }
            else if (string.IsNullOrEmpty(viewModel.Company) || string.IsNullOrEmpty(viewModel.Company.Trim()))
            {
                Application.Current.MainPage.DisplayAlert("Attention", "Company cannot be empty.", "OK");
            }
            else if (string.IsNullOrEmpty(viewModel.Office) || string.IsNullOrEmpty(viewModel.Office.Trim()))
            {
                Application.Current.MainPage.DisplayAlert("Attention", "Office cannot be empty.", "OK");
            }
            else if (string.IsNullOrEmpty(viewModel.Street) || string.IsNullOrEmpty(viewModel.Street.Trim()))
            {
                Application.Current.MainPage.DisplayAlert("Attention", "Street cannot be empty.", "OK");
            }
            else if (string.IsNullOrEmpty(viewModel.POBox) || string.IsNullOrEmpty(viewModel.POBox.Trim()))
            {
                Application.Current.MainPage.DisplayAlert("Attention", "POBox cannot be empty.", "OK");
            }
            else if (string.IsNullOrEmpty(viewModel.City) || string.IsNullOrEmpty(viewModel.City.Trim()))
            {
                Application.Current.MainPage.DisplayAlert("Attention", "City cannot be empty.", "OK");
            }
            else if (string.IsNullOrEmpty(viewModel.State) || string.IsNullOrEmpty(viewModel.State.Trim()))
            {
                Application.Current.MainPage.DisplayAlert("Attention", "State cannot be empty.", "OK");
            }
            else if (string.IsNullOrEmpty(viewModel.Country) || string.IsNullOrEmpty(viewModel.Country.Trim()))
            {
                Application.Current.MainPage.DisplayAlert("Attention", "Country cannot be empty.", "OK");
            }
            else if (string.IsNullOrEmpty(viewModel.Zip) || string.IsNullOrEmpty(viewModel.Zip.Trim()))
            {
                Application.Current.MainPage.DisplayAlert("Attention", "Zip cannot be empty.", "OK");
            }
            else
            {
                // Reached only when all 18 fields hold some non-whitespace text.
                return true;
            }
            // Reached after any alert branch, which makes EditUserClicked skip the confirmation
            // and the update.
            return false;
        }
    }
}
