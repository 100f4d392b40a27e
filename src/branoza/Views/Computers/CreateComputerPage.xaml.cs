/*
 * Collects a new computer's name and target OU in a UserDetailsViewModel bound to the page, checks
 * both fields, then adds the computer through LdapComputerService. On success it shows an alert
 * and pops itself off the navigation stack.
 */
using System;
using Plugin.InAppBilling;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Novell.Directory.Ldap;
using UserDetails;
using ComputerDirectory;

namespace branoza.Views.Computers
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CreateComputerPage : ContentPage
	{
		UserDetailsViewModel viewmodel;

		/// <summary>
		/// A null or empty defaultou falls back to the Computers container under the login's base
		/// schema, e.g. "DC=corp,DC=local" gives "CN=Computers,DC=corp,DC=local".
		/// </summary>
		public CreateComputerPage(String defaultou = null)
		{
			InitializeComponent();

			if (Device.RuntimePlatform == Device.Android && Application.Current.RequestedTheme == OSAppTheme.Dark)
			{
				BackgroundColor = Color.Black;
				tabla.BackgroundColor = Color.Black;
			}
			viewmodel = new UserDetailsViewModel();
			BindingContext = viewmodel;
			Title = AppResources.CreateComputerTitle;
			if (String.IsNullOrEmpty(defaultou))
				viewmodel.OU = "CN=Computers," + App.LoginViewModel.BaseSchema;
			else
				viewmodel.OU = defaultou;
		}
		protected override void OnAppearing()
		{
			base.OnAppearing();
		}
		public async void CreateComputerClicked(object sender, EventArgs e)
		{
			if (ValidateCreateComputer())
			{
				// The account-control value is set here, just before the add, rather than taken
				// from the form.
				viewmodel.UserAccountControl = NetHelpers.secNormalAccount;
				// When AddComputer returns false, nothing is shown here and the page stays open.
				if (LdapComputerService.AddComputer(viewmodel))
				{
					await Application.Current.MainPage.DisplayAlert(AppResources.Success, AppResources.CreateComputerSuccess, AppResources.OK);
					await Navigation.PopAsync();
				}
			}
		}

		public bool ValidateCreateComputer()
		{
			// The null test runs first so Trim is never called on null; a whitespace-only name
			// counts as empty.
			if (string.IsNullOrEmpty(viewmodel.Name) || string.IsNullOrEmpty(viewmodel.Name.Trim()))
			{
				// The alert is not awaited, so false is returned at once; only the first failing
				// field is reported.
				Application.Current.MainPage.DisplayAlert(AppResources.Validation, AppResources.ValidationName_ShouldBeFilled, AppResources.OK);
			}
			else if (String.IsNullOrEmpty(viewmodel.OU) || String.IsNullOrEmpty(viewmodel.OU.Trim()))
			{
				Application.Current.MainPage.DisplayAlert(AppResources.Validation, AppResources.ValidationOU_ShouldBeFilled, AppResources.OK);
			}
			else
			{
				return true;
			}
			return false;
		}
	}
}
