/*
 * Holds the form fields for a new directory user account and raises PropertyChanged on every
 * property set. Setting FirstName, Initials or LastName rebuilds SamAccountName, DisplayName, CN
 * and UPN through UpdateDerivedNames, so any value typed directly into those four is replaced on
 * the next name edit.
 */
using System;
using System.ComponentModel;
using static branoza.App;

namespace AdUserDetails
{
	internal class AdUserViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// The empty delegate lets every setter invoke PropertyChanged without a null check, even
		/// when nothing is subscribed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		string firstname;
		string initials;
		string lastname;
		string samaccountname;
		string cn;
		string upn;
		string password;
		string confirmpassword;
		string displayname;
		bool changepassowordnextlogon;
		string ou;
		bool passwordneverexpires;
		DateTime accountexpires;
		bool accountneverexpires;

		public string FirstName
		{
			get => firstname;
			set
			{
				firstname = value;
				// The derived names are rebuilt before FirstName's own change is raised, so
				// listeners see the derived properties change first.
				UpdateDerivedNames();
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(FirstName)));
			}
		}

		public string Initials
		{
			get => initials;
			set
			{
				initials = value;
				UpdateDerivedNames();
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(Initials)));
			}
		}

		public string LastName
		{
			get => lastname;
			set
			{
				lastname = value;
				UpdateDerivedNames();
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(LastName)));
			}
		}

		public string SamAccountName
		{
			get => samaccountname;
			set
			{
				samaccountname = value;
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(SamAccountName)));
			}
		}

		public string CN
		{
			get => cn;
			set
			{
				cn = value;
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(CN)));
			}
		}

		public string UPN
		{
			get => upn;
			set
			{
				upn = value;
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(UPN)));
			}
		}

		public string Password
		{
			get => password;
			set
			{
				password = value;
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(Password)));
			}
		}

		public string CPassword
		{
			get => confirmpassword;
			set
			{
				confirmpassword = value;
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(CPassword)));
			}
		}

		public string DisplayName
		{
			get => displayname;
			set
			{
				displayname = value;
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(DisplayName)));
			}
		}

		public bool ChangePassowordNextLogon
		{
			get => changepassowordnextlogon;
			set
			{
				changepassowordnextlogon = value;
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(ChangePassowordNextLogon)));
			}
		}

		public string OU
		{
			get => ou;
			set
			{
				ou = value;
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(OU)));
			}
		}

		public bool PasswordNeverExpires
		{
			get => passwordneverexpires;
			set
			{
				passwordneverexpires = value;
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(PasswordNeverExpires)));
			}
		}


		public DateTime AccountExpiresDate
		{
			get => accountexpires;
			set
			{
				accountexpires = value;
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(AccountExpiresDate)));
			}
		}

		public bool AccountNeverExpires
		{
			get => accountneverexpires;
			set
			{
				accountneverexpires = value;
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(AccountNeverExpires)));
			}
		}

		/// <summary>
		/// Builds the names from the three parts, adding a dot only when something precedes it:
		/// FirstName "Ann", Initials "B", LastName "Lee" gives SamAccountName "Ann.Lee" and
		/// DisplayName "Ann.B.Lee", while LastName "Lee" alone gives "Lee" for both. Each += goes
		/// through a setter, so one call can raise DisplayName changed several times.
		/// </summary>
		public void UpdateDerivedNames()
		{
			if (!string.IsNullOrEmpty(FirstName))
			{
				SamAccountName = FirstName;
				DisplayName = FirstName;
			}
			else
			{
				// Resetting to empty here keeps the += steps below from appending to the previous
				// names.
				SamAccountName = string.Empty;
				DisplayName = string.Empty;
			}

			// Initials go into DisplayName only, never into SamAccountName.
			if (!string.IsNullOrEmpty(Initials))
			{
				if (!string.IsNullOrEmpty(DisplayName))
				{
					DisplayName += ".";
				}

				DisplayName += Initials;
			}

			if (!string.IsNullOrEmpty(LastName))
			{
				if (!string.IsNullOrEmpty(SamAccountName))
				{
					SamAccountName += ".";
				}
				if (!string.IsNullOrEmpty(DisplayName))
				{
					DisplayName += ".";
				}

				SamAccountName += LastName;
				DisplayName += LastName;
			}

			// CN is always a copy of the finished DisplayName.
			CN = DisplayName;

			// When SamAccountName ends up empty, UPN is left unchanged and keeps its previous
			// value, e.g. after every name part has been cleared.
			if (!string.IsNullOrEmpty(SamAccountName))
			{
				// With SamAccountName "Ann.Lee", UPN becomes "Ann.Lee@" followed by
				// LoginViewModel.BaseDomain.
				UPN = SamAccountName + "@" + LoginViewModel.BaseDomain;
			}
		}
	}
}
