/*
 * Keeps the login state that every page shares in static members: the LDAP connection, the login
 * view model and the logged-in profile. On start it restores purchases, then shows the login page
 * or the main page depending on whether the connection is live. On resume, a dropped connection is
 * logged in again from the stored view model. Logout closes the connection and clears the shared
 * state. The default OU comes from the profile, or else from the base schema.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using branoza.Views;

using Novell.Directory.Ldap;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using System.Runtime.ExceptionServices;
using Acr.UserDialogs;
using branoza.Models;

using branoza.ViewModels;
using Plugin.InAppBilling;
using Branoza.Services;
using Configuration;

namespace branoza
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class App : Application
	{
		public static ProfileModel ProfileLoggedIn;
		public static LdapConnection Connection
		{
			get;
			set;
		} = null;
		public static LoginViewModel LoginViewModel
		{
			get;
			set;
		} = null;
		public static int MaxPageSize{ get; set;}=0;
		public static bool demoVersion; 
        public static String isPurchased = "";
        public static string isPurchasedComplete = "";

        public App()
		{
			InitializeComponent();

			Device.SetFlags(new string[] {"Shapes_Experimental", "Brush_Experimental"});
			MainPage = new Views.LoadingPage();
		}

		protected override async void OnStart()
		{
			// Handle when your app starts
			await DirectoryHelper.RestorePurchasesAsync("PRODUCT_ID", "PRODUCT_TYPE");
			// Being logged in means only that Connection is non-null and reports itself connected.
			if (IsUserLoggedIn() == false)
			{
				MainPage = new NavigationPage(new Views.LoginRadioPage());
			}
			else
			{
				MainPage = new Views.MainPage();
			}

		}
		public static string DefaultOUSet
		{
			set
			{
				tempDefaultOU = value;
				try
				{
					if (ProfileLoggedIn != null)
					{
						ProfileLoggedIn.DefaultOU = value;
						AddProfileViewModel profileVM = new AddProfileViewModel();
						profileVM.getProfiles();
						// Replaces the saved profile whose name matches the logged-in one, then
						// saves the list; any failure is shown as a toast instead of thrown.
						profileVM.TheProfiles[profileVM.TheProfiles.IndexOf(profileVM.TheProfiles.Where(p => p.Name == ProfileLoggedIn.Name).FirstOrDefault())] = ProfileLoggedIn;
						profileVM.saveProfiles();
					}
				}
				catch (Exception ex)
				{
					UserDialogs.Instance.Toast("The default OU was not saved in your profile: " + ex.Message);
				}
			}
			get
			{
				try
				{
						// May assign DefaultOUSet, which refreshes tempDefaultOU; errors are
						// ignored and the last cached value is returned.
						GetDefaultOU();
				}
				catch
				{ 
				}
				return tempDefaultOU;
			}
		}


		protected override void OnSleep()
		{
			// Handle when your app sleeps
		}

		protected override void OnResume()
		{
			// Handle when your app resumes
			if(!IsUserLoggedIn() && LoginViewModel != null)
			{
				Logiin();
			}
		}

		public static bool IsUserLoggedIn()
		{
			bool isConnected = false;
			if(Connection != null && Connection.Connected)
			{
				isConnected = true;
			}
			return isConnected;
		}

		public static void Logout()
		{
			try
			{
				if (Connection != null)
				{
					// StopTls runs before Disconnect only for SSL logins; errors are swallowed so
					// the state below is still reset.
					if (LoginViewModel.DigestMD5_IsSSL)
					{
						Connection.StopTls();
					}
					Connection.Disconnect();
				}
			}
			catch (Exception ex) { }
			Connection = null;
			ProfileLoggedIn = null;
			AppConfig.DefaultPassword = "";
			demoVersion = false;
			Application.Current.MainPage = new NavigationPage(new Views.LoginRadioPage());

		}

		public async static void Logiin()
		{
			try
			{
				using (UserDialogs.Instance.Loading("Loading", null, null, true, null))
				{
					await Task.Delay(100);
					if (LoginViewModel != null)
					{
						LdapLogin.LdapLoginService.Login(LoginViewModel);
					}
				}

			}
			catch (Exception ex)
			{
			}
			return;
		}


		static string tempDefaultOU;
		public async static void GetDefaultOU()
		{
				if (LoginViewModel != null)
				{
					if (ProfileLoggedIn == null)
					{
						DefaultOUSet = LoginViewModel.BaseSchema;
					}
					else
					{
						string t = ProfileLoggedIn.DefaultOU;
						// An empty OU or an unnamed profile falls back to the base schema, which
						// the setter then also saves into the profile.
						if (t == null || t == "" || ProfileLoggedIn.Name == "" || ProfileLoggedIn.Name == null)
						{
							DefaultOUSet = LoginViewModel.BaseSchema;
						}
						else
						{
							tempDefaultOU = t;
						}
					}
				}
		}
	}
}
