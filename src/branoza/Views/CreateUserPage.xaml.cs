/*
 * Creates a directory user from a bound view model in one of two ways, chosen by the constructor:
 * a plain create, or a create that also adds the new account to each group that GetUserGroups
 * returns for an existing user. Both click handlers run ValidateCreateUser, then
 * DirectoryService.CreateUser, and in test mode write the password, account-control value,
 * next-logon setting and expiry to the new account's distinguished name. Each step appends
 * configured text to one message shown in a single alert. The page pops only when that message
 * equals the full-success text. The checkbox and entry handlers keep the view model in step with
 * the controls.
 */
using System;
using branoza.Models;
using AdUserDetails;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms.Xaml;
using Resources;
using Configuration;
using ActiveDirectoryClient;
using Branoza.Services;

namespace branoza.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CreateUserPage : ContentPage
	{
		/// <summary>
		/// Binding context for the page and the only object the create handlers read, so anything
		/// the bindings miss must be copied in by the event handlers below.
		/// </summary>
		private AdUserViewModel userViewModel = new AdUserViewModel();
		/// <summary>
		/// Set only by the second constructor and read only by CreateUserClickedGroup; it stays
		/// null on pages built with the first constructor.
		/// </summary>
		private UserModel sourceUser;

		public CreateUserPage(string defaultou = null)
		{
			InitializeComponent();

			if (
				(Device.RuntimePlatform == StringTable.GetString2(808)) &&
				(Application.Current.RequestedTheme == OSAppTheme.Dark)
			)
			{
				this.BackgroundColor = Color.Black;
				tableView.BackgroundColor = Color.Black;
			}

			this.BindingContext = userViewModel;
			this.btnCreate.Clicked += this.CreateUserClicked;
			this.Title = StringTable.GetString2(13934);

			// An OU that is null or empty falls back to a string-table prefix joined to the
			// logged-in schema base.
			if (string.IsNullOrEmpty(defaultou))
				userViewModel.OU = StringTable.GetString2(13960) + App.LoginViewModel.BaseSchema;
			else
				userViewModel.OU = defaultou;

			if (!AppConfig.IsTestMode)
			{
				// Not awaited, so the constructor finishes and the page is built while the alert
				// is still open.
				Application.Current.MainPage.DisplayAlert(StringTable.GetString2(5980), StringTable.GetString2(13982), StringTable.GetString2(11086));
			}
		}

		/// <summary>
		/// Same setup as the first constructor, except it keeps the source user and wires the
		/// group-copying click handler.
		/// </summary>
		public CreateUserPage(UserModel userModel, string defaultou = null)
		{
			InitializeComponent();

			if (
				(Device.RuntimePlatform == StringTable.GetString2(808)) &&
				(Application.Current.RequestedTheme == OSAppTheme.Dark)
			)
			{
				this.BackgroundColor = Color.Black;
				tableView.BackgroundColor = Color.Black;
			}

			this.BindingContext = userViewModel;
			this.sourceUser = userModel;
			this.btnCreate.Clicked += this.CreateUserClickedGroup;
			this.Title = StringTable.GetString2(13934);

			if (string.IsNullOrEmpty(defaultou))
				userViewModel.OU = StringTable.GetString2(13960) + App.LoginViewModel.BaseSchema;
			else
				userViewModel.OU = defaultou;

			if (!AppConfig.IsTestMode)
			{
				Application.Current.MainPage.DisplayAlert(StringTable.GetString2(5980), StringTable.GetString2(13982), StringTable.GetString2(11086));
			}
		}


		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Runs on every appearance, so coming back to the page resets the expiry choice to
			// "expires" with today's date, and the checkbox is synced to match.
			userViewModel.AccountNeverExpires = false;
			userViewModel.AccountExpiresDate = DateTime.Now;
			chkAccountNeverExpires.IsChecked = userViewModel.AccountNeverExpires;

			if ((App.ProfileLoggedIn != null) && (!string.IsNullOrEmpty(App.ProfileLoggedIn.DefaultPassword)))
			{
				// The entries and the view model are both filled. Validation reads only the view
				// model, so this does not rely on the TextChanged handlers firing.
				txtPassword.Text = App.ProfileLoggedIn.DefaultPassword;
				txtConfirmPassword.Text = App.ProfileLoggedIn.DefaultPassword;
				userViewModel.Password = App.ProfileLoggedIn.DefaultPassword;
				userViewModel.CPassword = App.ProfileLoggedIn.DefaultPassword;
			}
		}

		public async void CreateUserClicked(object sender, EventArgs e)
		{
			if (this.ValidateCreateUser())
			{
				// If CreateUser fails, this starting text plus the separator is the whole message
				// shown.
				string message = AppConfig.Setting18;
				message += StringTable.GetString2(15112);

				bool UserCreated = false;

				if (DirectoryService.CreateUser(userViewModel))
				{
					message = AppConfig.Setting15;
					message += StringTable.GetString2(15112);

					if (AppConfig.IsTestMode)
					{
						// The account is re-read after creation to get its distinguished name and
						// current control value for the follow-up writes.
						UserDetailModel NewAccount = DirectoryService.GetUserDetails(userViewModel.SamAccountName);

						string pwd = StringTable.GetString2(15118);
						pwd = string.Format(pwd, userViewModel.Password);
						// The password is formatted through a string-table template and encoded as
						// UTF-16LE bytes, then written as a binary attribute.
						byte[] newPassword = Encoding.Unicode.GetBytes(pwd);

						bool result = DirectoryHelper.ReplaceBinaryAttribute(AppConfig.GetText58(), newPassword, 2, NewAccount.DistinguishedName);

						if (result)
						{
							message += AppConfig.Setting16;

							// For example, a stored 546 becomes 514 in memory. It is written back
							// only inside the branch below, so when HasFlagAtOffset2 returns true,
							// nothing is written here.
							NewAccount.UserAccountControl = (int.Parse(NewAccount.UserAccountControl) - 32).ToString();
							string userControl = NewAccount.UserAccountControl;

							if (!DirectoryHelper.HasFlagAtOffset2(NewAccount.UserAccountControlBinary))
							{
								// Continuing the example, 514 becomes 512 and is written. On
								// failure, UserCreated ends false, but userControl keeps the
								// reduced value for later steps.
								userControl = (int.Parse(NewAccount.UserAccountControl) - 2).ToString();
								result = DirectoryHelper.ReplaceAttribute(AppConfig.GetText34(), userControl, 2, NewAccount.DistinguishedName);
							}

							if (result)
							{
								NewAccount.UserAccountControl = userControl;
							}

							UserCreated = result;

							// Writes only when the account's current next-logon state differs from
							// the checkbox. Failure here clears UserCreated but does not stop the
							// remaining writes.
							if (DirectoryHelper.IsEmptyValue(NewAccount.UserMustChangePasswordNextLogon) != userViewModel.ChangePassowordNextLogon)
							{
								string mustChangePasswordNextLogon = StringTable.GetString2(11160);
								if (userViewModel.ChangePassowordNextLogon)
									mustChangePasswordNextLogon = StringTable.GetString2(3052);

								result = DirectoryHelper.ReplaceAttribute(AppConfig.GetText61(), mustChangePasswordNextLogon, 2, NewAccount.DistinguishedName);

								if (!result)
									UserCreated = false;
							}

							if (DirectoryHelper.PasswordNeverExpires(NewAccount.UserAccountControlBinary) != userViewModel.PasswordNeverExpires)
							{
								if (userViewModel.PasswordNeverExpires)
								{
									// Builds on userControl from the steps above, so 512 becomes
									// 66048. The write happens only when the option is wanted and
									// not already set; the code never clears it.
									userControl = (int.Parse(userControl) + 65536).ToString();
									result = DirectoryHelper.ReplaceAttribute(AppConfig.GetText34(), userControl, 2, NewAccount.DistinguishedName);

									if (!result)
										UserCreated = false;
								}
							}

							string accountExpirationDate = string.Empty;

							if (userViewModel.AccountNeverExpires)
							{
								accountExpirationDate = AppConfig.GetText55();
							}
							else
							{
								// The picked date is moved to UTC and advanced by one day less one
								// second, so expiry falls at the end of that day. It is then
								// written as a Windows file-time tick count.
								accountExpirationDate = (userViewModel.AccountExpiresDate.ToUniversalTime().AddDays(1).AddSeconds(-1)).ToFileTime().ToString();
							}

							result = DirectoryHelper.ReplaceAttribute(AppConfig.GetText30(), accountExpirationDate, 2, NewAccount.DistinguishedName);

							if (!result)
								UserCreated = false;
						}
					}
					else
					{
						// Outside test mode, none of the follow-up writes run, so the message
						// always ends with the failure text and the page stays open.
						message += AppConfig.Setting19;
						UserCreated = false;
					}

					message += StringTable.GetString2(15112);
					if (UserCreated)
					{
						message += AppConfig.Setting17;
					}
					else
					{
						message += AppConfig.Setting20;
					}

					message += StringTable.GetString2(15112);
				}

				await Application.Current.MainPage.DisplayAlert("", message, StringTable.GetString2(11086));

				// This extra alert appears only outside test mode and only after the result alert
				// is closed.
				if (!AppConfig.IsTestMode)
				{
					await Application.Current.MainPage.DisplayAlert(StringTable.GetString2(5980), StringTable.GetString2(15132), StringTable.GetString2(11086));
				}

				// Exact string comparison: it matches only when creation, the password write and
				// every later write succeeded, since any other path appends different text.
				if (message == AppConfig.Setting15 + StringTable.GetString2(15112) + AppConfig.Setting16 + StringTable.GetString2(15112) + AppConfig.Setting17 + StringTable.GetString2(15112))
				{
					await Navigation.PopAsync();
				}
			}
		}
		public async void CreateUserClickedGroup(object sender, EventArgs e)
		{
			if (this.ValidateCreateUser())
			{
				string message = AppConfig.Setting18;
				message += StringTable.GetString2(15112);

				bool UserCreated = false;

				if (DirectoryService.CreateUser(userViewModel))
				{
					message = AppConfig.Setting15;
					message += StringTable.GetString2(15112);

					UserDetailModel NewAccount = DirectoryService.GetUserDetails(userViewModel.SamAccountName);
					// The new account is added to each group found for the source user, one modify
					// call per group. Failures are counted rather than stopping the loop.
					List<GroupsModel> groupsNoMembers = DirectoryService.GetUserGroups(this.sourceUser.SamAccountName);

					int countMembersNotInGroup = 0;
					for (int g = 0; g < groupsNoMembers.Count; g++)
					{
						if (DirectoryService.ModifyStringAttribute(AppConfig.GetText62(), NewAccount.DistinguishedName, 0, groupsNoMembers[g].DistinguishedName))
							countMembersNotInGroup++;
					}

					// Reports successes out of the total. For example, 3 of 4 groups gives "3", a
					// fragment, "4" and a fragment.
					message += countMembersNotInGroup + StringTable.GetString2(15312) + groupsNoMembers.Count + StringTable.GetString2(15318);

					if (AppConfig.IsTestMode)
					{
						string pwd = StringTable.GetString2(15118);
						pwd = string.Format(pwd, userViewModel.Password);
						byte[] newPassword = Encoding.Unicode.GetBytes(pwd);

						bool result = DirectoryHelper.ReplaceBinaryAttribute(AppConfig.GetText58(), newPassword, 2, NewAccount.DistinguishedName);

						if (result)
						{
							message += AppConfig.Setting16;

							NewAccount.UserAccountControl = (int.Parse(NewAccount.UserAccountControl) - 32).ToString();
							string userControl = NewAccount.UserAccountControl;

							if (!DirectoryHelper.HasFlagAtOffset2(NewAccount.UserAccountControlBinary))
							{
								userControl = (int.Parse(NewAccount.UserAccountControl) - 2).ToString();
								result = DirectoryHelper.ReplaceAttribute(AppConfig.GetText34(), userControl, 2, NewAccount.DistinguishedName);
							}

							if (result)
							{
								NewAccount.UserAccountControl = userControl;
							}

							UserCreated = result;

							if (DirectoryHelper.IsEmptyValue(NewAccount.UserMustChangePasswordNextLogon) != userViewModel.ChangePassowordNextLogon)
							{
								string mustChangePasswordNextLogon = StringTable.GetString2(11160);
								if (userViewModel.ChangePassowordNextLogon)
									mustChangePasswordNextLogon = StringTable.GetString2(3052);

								result = DirectoryHelper.ReplaceAttribute(AppConfig.GetText61(), mustChangePasswordNextLogon, 2, NewAccount.DistinguishedName);

								if (!result)
									UserCreated = false;
							}

							if (DirectoryHelper.PasswordNeverExpires(NewAccount.UserAccountControlBinary) != userViewModel.PasswordNeverExpires)
							{
								if (userViewModel.PasswordNeverExpires)
								{
									userControl = (int.Parse(userControl) + 65536).ToString();
									result = DirectoryHelper.ReplaceAttribute(AppConfig.GetText34(), userControl, 2, NewAccount.DistinguishedName);

									if (!result)
										UserCreated = false;
								}
							}

							string accountExpirationDate = string.Empty;

							if (userViewModel.AccountNeverExpires)
							{
								accountExpirationDate = AppConfig.GetText55();
							}
							else
							{
								accountExpirationDate = (userViewModel.AccountExpiresDate.ToUniversalTime().AddDays(1).AddSeconds(-1)).ToFileTime().ToString();
							}

							result = DirectoryHelper.ReplaceAttribute(AppConfig.GetText30(), accountExpirationDate, 2, NewAccount.DistinguishedName);

							if (!result)
								UserCreated = false;
						}
					}
					else
					{
						message += AppConfig.Setting19;
						UserCreated = false;
					}

					message += StringTable.GetString2(15112);
					if (UserCreated)
					{
						message += AppConfig.Setting17;
					}
					else
					{
						message += AppConfig.Setting20;
					}

					message += StringTable.GetString2(15112);
				}

				await Application.Current.MainPage.DisplayAlert("", message, StringTable.GetString2(11086));

				if (!AppConfig.IsTestMode)
				{
					await Application.Current.MainPage.DisplayAlert(StringTable.GetString2(5980), StringTable.GetString2(15132), StringTable.GetString2(11086));
				}

				if (message == AppConfig.Setting15 + StringTable.GetString2(15112) + AppConfig.Setting16 + StringTable.GetString2(15112) + AppConfig.Setting17 + StringTable.GetString2(15112))
				{
					await Navigation.PopAsync();
				}
			}
		}

		/// <summary>
		/// The checks run in a fixed order, and only the first failing check shows an alert, which
		/// is not awaited. Whitespace-only first name, account name or password counts as empty.
		/// Returns true only when all checks pass.
		/// </summary>
		public bool ValidateCreateUser()
		{
			if (string.IsNullOrEmpty(userViewModel.FirstName) || string.IsNullOrEmpty(userViewModel.FirstName.Trim()))
			{
				Application.Current.MainPage.DisplayAlert(StringTable.GetString2(14162), StringTable.GetString2(14176), StringTable.GetString2(2670));
			}
			else if (string.IsNullOrEmpty(userViewModel.SamAccountName) || string.IsNullOrEmpty(userViewModel.SamAccountName.Trim()))
			{
				Application.Current.MainPage.DisplayAlert(StringTable.GetString2(14162), StringTable.GetString2(14226), StringTable.GetString2(2670));
			}
			else if (string.IsNullOrEmpty(userViewModel.Password) || string.IsNullOrEmpty(userViewModel.Password.Trim()))
			{
				Application.Current.MainPage.DisplayAlert(StringTable.GetString2(14162), StringTable.GetString2(14284), StringTable.GetString2(2670));
			}
			else if (!userViewModel.Password.Equals(userViewModel.CPassword))
			{
				Application.Current.MainPage.DisplayAlert(StringTable.GetString2(14162), StringTable.GetString2(14428), StringTable.GetString2(2670));
			}
			else
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Disabling and greying the date picker marks the picked date as ignored. The create
		/// handlers read only AccountNeverExpires to choose between the configured never-expires
		/// value and the date.
		/// </summary>
		private void chkAccountNeverExpires_CheckedChanged(object sender, CheckedChangedEventArgs e)
		{
			userViewModel.AccountNeverExpires = chkAccountNeverExpires.IsChecked;

			if (chkAccountNeverExpires.IsChecked)
			{
				dtpAccountExpiresDate.IsEnabled = false;
				dtpAccountExpiresDate.TextColor = Color.Gray;
			}
			else
			{
				dtpAccountExpiresDate.IsEnabled = true;
				dtpAccountExpiresDate.TextColor = Color.Default;
			}
		}
		private void chkAccountNeverExpires_Tapped(object sender, EventArgs e)
		{
			// Changing IsChecked raises CheckedChanged, so the picker's enabled state follows this
			// toggle too.
			chkAccountNeverExpires.IsChecked = !chkAccountNeverExpires.IsChecked;
			userViewModel.AccountNeverExpires = chkAccountNeverExpires.IsChecked;
		}
		private void txtPassword_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Copies every edit into the view model so validation and creation see the current
			// text.
			userViewModel.Password = txtPassword.Text;
		}
		private void txtConfirmPassword_TextChanged(object sender, TextChangedEventArgs e)
		{
			// The confirmation reaches the view model only through this handler, and
			// ValidateCreateUser compares it against Password.
			userViewModel.CPassword = txtConfirmPassword.Text;
		}
	}
}
