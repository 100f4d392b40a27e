/*
 * Backs the settings screen: the constructor sets theme colours, the visibility of the OU
 * controls, the saved default password and the plan description from static App state, and
 * OnAppearing refreshes the OU label each time the page shows. The tap and click handlers push
 * other pages, open the store review or listing, save a default password into the stored profile
 * list, or compose a feedback email. App's static fields and the static Connection are the state
 * shared with the rest of the app.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using Xamarin.Forms.Internals;
using Xamarin.Forms.StyleSheets;
using branoza.ViewModels;
using Xamarin.Forms;
using branoza.Views.Settings;
using Xamarin.Essentials;
using System.Threading.Tasks;
using Novell.Directory.Ldap;
using branoza.Models;
using System.Linq;

namespace branoza.Views
{
	public partial class SettingsPage : ContentPage
	{
		/// <summary>
		/// Static, so every SettingsPage instance and any caller of IsUserLoggedIn sees the same
		/// connection.
		/// </summary>
		public static LdapConnection Connection { get; set; }
		string Filter { get; set; }

        /// <summary>
        /// Returns true only when a connection exists and reports itself connected; the null check
        /// short-circuits before Connected is read.
        /// </summary>
        public static bool IsUserLoggedIn()
        {
			var result = false;
			if (Connection != null && Connection.Connected)
				result = true;
			
			return result;
        }

		public SettingsPage() : base()
		{
			InitializeComponent();

            // On UWP in dark theme both the page and the table view are painted black, so the
            // table does not keep its own background over the page's.
            if (Device.RuntimePlatform == Device.UWP && Application.Current.RequestedTheme == OSAppTheme.Dark)
			{
                BackgroundColor = Color.Black;
                SettingsTableView.BackgroundColor = Color.Black;
            }

            // ResetOUBtn_Clicked reads App.LoginViewModel.BaseSchema, so the OU label, title and
            // both OU buttons are only left visible when a login view model exists.
            if (App.LoginViewModel == null)
            {
				DefaultOULabel.IsVisible = false;
				ChangeOUButton.IsVisible = false;
				ResetOUButton.IsVisible = false;
				DefaultOUTitleLabel.IsVisible = false;
			}

			if (App.ProfileLoggedIn != null)
			{
				DefaultPasswordEntry.Text = App.ProfileLoggedIn.DefaultPassword;
			}

			// The plan text is picked by App.isPurchasedComplete; any value other than "1", "2" or
			// "3", null included, falls through to the last branch.
			if (App.isPurchasedComplete == "1")
			{
				PlanDetailsLabel.Text = "Included:\n- Unlimited number of profiles\n- Unlimited copies of each signature\n- Ability to preview the signature before installing";
			}
			else if(App.isPurchasedComplete == "2")
            {
				PlanDetailsLabel.Text = "Included:\n- 12 Months of Enterprise Images for each signature created\n- Enterprise Images get updated weekly\n- 24/7 Customer Support\n- Unlimited number of profiles\n- Unlimited copies of each signature\n- Ability to preview the signature before installing";
			}
            else if (App.isPurchasedComplete == "3")
            {
                PlanDetailsLabel.Text = "Included:\n- 12 Months of Professional Images for each signature created\n- Professional Images get updated monthly\n- Unlimited number of profiles\n- Unlimited copies of each signature\n- Ability to preview the signature before installing";
            }
            else
            {
                PlanDetailsLabel.Text = "Included:\n- Single Profile Only\n- 1 Copy of Each Signature\n- Ability to preview the signature before installing";
            }

		}

        /// <summary>
        /// Runs on every appearance, not just the first, so a change to App.DefaultOUSet made while
        /// another page was on top shows once this page comes back.
        /// </summary>
        protected override void OnAppearing()
        {
            if(App.LoginViewModel != null)
            {
				DefaultOULabel.Text = App.DefaultOUSet;
            }
        }

        void OtherAppPermissionButton_Clicked(object sender, EventArgs e)
		{
			// The alert appears only when Filter equals the empty string; in every other case the
			// click does nothing.
			if(Filter == "")
            {
				Application.Current.MainPage.DisplayAlert("Unable to Process Request", "To process this request you must be logged into your domain.", "Ok");
            }
		}

		void UpgradeButton_Clicked(object sender, EventArgs e)
		{
			Navigation.PushAsync(new UpgradePage());
		}

        void CloseButton_Clicked(object sender, EventArgs e)
        {
			// Pops the modal stack, so this button only closes the page when it was shown modally.
			Navigation.PopModalAsync();

		}

        private void TermsAndConditions_Tapped(object sender, EventArgs e)
        {
			Navigation.PushAsync(new WebPages("https://signature-app.example/terms-and-conditions/"));
        }

        private async void RateOurApp_Tapped(object sender, EventArgs e)
        {
			// Only UWP opens the store listing; on other platforms the tap has no effect.
			if (Device.RuntimePlatform == Device.UWP)
			{
				var uri = "ms-windows-store:Review?name=BranoZa";
				if (Plugin.StoreReview.CrossStoreReview.IsSupported)
				{
					Plugin.StoreReview.CrossStoreReview.Current.OpenStoreListing(uri);
				}
			}
        }

        private async void WriteReview_Tapped(object sender, EventArgs e)
        {
			if (Device.RuntimePlatform == Device.UWP)
			{
				var uri = "YOUR_WINDOWS_STORE_APP_ID";
				if (Plugin.StoreReview.CrossStoreReview.IsSupported)
				{
					Plugin.StoreReview.CrossStoreReview.Current.OpenStoreListing(uri);
				}
			}
        }

        private void ReviewApp_Tapped(object sender, EventArgs e)
        {
            try
            {
				// appId stays empty on platforms other than UWP and Android, and the empty catch
				// below swallows any failure so the tap never throws.
				string appId = "";
				if (Device.RuntimePlatform == Device.UWP)
				{
					appId = "YOUR_WINDOWS_STORE_APP_ID";
				}
				else if (Device.RuntimePlatform == Device.Android)
				{
					appId = "YOUR_ANDROID_PACKAGE_NAME";
				}

				if (Plugin.StoreReview.CrossStoreReview.IsSupported)
				{
					Plugin.StoreReview.CrossStoreReview.Current.OpenStoreReviewPage(appId);
				}
			}
            catch { }
        }

        private void ProfessionalYearBtn_Tapped(object sender, EventArgs e)
        {
			Navigation.PushAsync(new professionalYearPage());
		}

        private void ProfessionalMonthBtn_Tapped(object sender, EventArgs e)
        {
			Navigation.PushAsync(new professionalMonthPage());
		}

        private void HelpCenter_Tapped(object sender, EventArgs e)
        {
			Navigation.PushAsync(new HelpPage());
		}

        private void FeedbackAppTap_Tapped(object sender, EventArgs e)
        {
			Navigation.PushAsync(new FeedbackPage());
		}

        private void PrivacyPolicyTap_Tapped(object sender, EventArgs e)
        {
			Navigation.PushAsync(new PrivacyPage());
		}

        private void TermsPolicyTap_Tapped(object sender, EventArgs e)
        {
			Navigation.PushAsync(new TermsPage());
		}

        void OUSwitchBtn_Clicked(object sender, EventArgs e)
		{
			Navigation.PushAsync(new DefaultOUPage());
		}

        async void ResetOUBtn_Clicked(object sender, EventArgs e)
		{
			// Resets the default OU to the domain base; the label is refreshed only after the user
			// dismisses the alert.
			App.DefaultOUSet = App.LoginViewModel.BaseSchema;
			await DisplayAlert("Default OU Reset", "The default OU has been reset to the base of your domain.", "Ok");
			DefaultOULabel.Text = App.DefaultOUSet;
		}

        private void PreReqBtn_Clicked(object sender, EventArgs e)
        {
			// Saving is gated on App.isPurchased being "3" or "2"; every other value, null
			// included, only shows the upgrade toast.
			if (App.isPurchased == "3" || App.isPurchased == "2")
			{
				if (App.ProfileLoggedIn != null)
				{
					// A null entry text returns with no toast at all; an empty or blank one is
					// trimmed and saved as an empty password.
					if (DefaultPasswordEntry.Text != null)
					{
						var setDefault = App.ProfileLoggedIn;

						setDefault.DefaultPassword = DefaultPasswordEntry.Text.Trim();

						// A fresh view model has to load the stored profiles with getProfiles
						// before the name lookup, otherwise the index search runs against an
						// unloaded list.
						AddProfileViewModel ViewModel = new AddProfileViewModel();
						ViewModel.getProfiles();
						// Replaces the stored entry whose Name matches the logged-in profile, then
						// persists the whole list. If no name matches, nothing is saved and the
						// user is told.
						int index = ViewModel.TheProfiles.IndexOf(ViewModel.TheProfiles.Where(p => p.Name == App.ProfileLoggedIn.Name).FirstOrDefault());
						if (index < 0)
						{
							Acr.UserDialogs.UserDialogs.Instance.Toast("The default password was not saved: your profile is no longer stored.");
							return;
						}
						ViewModel.TheProfiles[index] = setDefault;
						ViewModel.saveProfiles();

						Acr.UserDialogs.UserDialogs.Instance.Toast("The default password for your profile is successfully saved.");
					}
				}
				else
				{
					Acr.UserDialogs.UserDialogs.Instance.Toast(new Acr.UserDialogs.ToastConfig("Please login into your domain first."));
				}
			}
			else
			{
				Acr.UserDialogs.UserDialogs.Instance.Toast(new Acr.UserDialogs.ToastConfig("You must upgrade in order to take advantage of this feature."));
			}
		}

		async void SubmitFeedback_Clicked(object sender, EventArgs e)
        {
			var recipients = new List<string>();
			recipients.Add(@"support@signature-app.example");
			// The body starts with the installed app version and a tier line chosen by
			// App.isPurchased, so support can tell which build and plan the feedback came from.
			var body = "Issue/Comment (Please Remove One) - " + VersionTracking.CurrentVersion + "\n\n\n";

			if (App.isPurchased == "3")
				body += "Professional User\n\n";
			else if (App.isPurchased == "2")
				body += "Enterprise User\n\n";
			else
				body += "Free User\n\n";

			body += "Please leave this information below for feedback/comments\n\n";
			await this.SendEmail("Feedback/Comment (Please Remove!)", body, recipients);
		}

		/// <summary>
		/// Both catch blocks swallow their exceptions, so the returned task completes normally even
		/// when no email composer is available and the caller gets no signal.
		/// </summary>
		public async Task SendEmail(string subject, string body, List<string> recipients)
		{
			try
			{
				await Email.ComposeAsync(new EmailMessage
				{
					Subject = subject,
					Body = body,
					To = recipients,
				});
			}
			catch (FeatureNotSupportedException fbsEx)
			{
				// Email is not supported on this device
			}
			catch (Exception ex)
			{
				// Some other exception occurred
			}
		}
	}
}
