/*
 * Holds one user's directory attributes as bindable string properties, and each setter stores its
 * value and then raises PropertyChanged under the property's own name. The setters for FirstName,
 * Initials and LastName also rebuild DisplayName through UpdateDisplayName before raising their
 * own event. Listeners therefore receive the DisplayName changes before the name part that caused
 * them. DisplayName can also be assigned directly, but the next change to any of the three name
 * parts replaces that value.
 */
using System.ComponentModel;

namespace UserDirectory
{
	internal class UserProfile : INotifyPropertyChanged
	{
		private string firstName;

		private string initials;

		private string lastName;

		private string samAccountName;

		private string displayName;

		public UserProfile()
		{
		}

		/// <summary>
		/// Starting with an empty delegate lets every setter invoke the event directly, with no
		/// null check, even when nothing has subscribed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		public string FirstName
		{
			get
			{
				return this.firstName;
			}
			set
			{
				this.firstName = value;
				// The field must be stored before this call, because UpdateDisplayName reads the
				// new value back through the getters.
				this.UpdateDisplayName();
				this.PropertyChanged(this, new PropertyChangedEventArgs("FirstName"));
			}
		}

		public string Initials
		{
			get
			{
				return this.initials;
			}
			set
			{
				this.initials = value;
				this.UpdateDisplayName();
				this.PropertyChanged(this, new PropertyChangedEventArgs("Initials"));
			}
		}

		public string LastName
		{
			get
			{
				return this.lastName;
			}
			set
			{
				this.lastName = value;
				this.UpdateDisplayName();
				this.PropertyChanged(this, new PropertyChangedEventArgs("LastName"));
			}
		}

		public string SamAccountName
		{
			get
			{
				return this.samAccountName;
			}
			set
			{
				this.samAccountName = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs("SamAccountName"));
			}
		}

		public string DisplayName
		{
			get
			{
				return this.displayName;
			}
			set
			{
				// A value set here directly lasts only until FirstName, Initials or LastName
				// changes again.
				this.displayName = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs("DisplayName"));
			}
		}

		/// <summary>
		/// This private auto-property and the ones like it below act as backing stores; the public
		/// property after each one wraps it with change notification.
		/// </summary>
		private string description { get; set; }

		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs("Description"));
			}
		}

		private string email { get; set; }

		public string Email
		{
			get
			{
				return this.email;
			}
			set
			{
				this.email = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs("Email"));
			}
		}

		private string mobile { get; set; }

		public string Mobile
		{
			get
			{
				return this.mobile;
			}
			set
			{
				this.mobile = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs("Mobile"));
			}
		}

		private string phone { get; set; }

		public string Phone
		{
			get
			{
				return this.phone;
			}
			set
			{
				this.phone = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs("Phone"));
			}
		}

		private string title { get; set; }

		public string Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs("Title"));
			}
		}

		private string department { get; set; }

		public string Department
		{
			get
			{
				return this.department;
			}
			set
			{
				this.department = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs("Department"));
			}
		}

		private string company { get; set; }

		public string Company
		{
			get
			{
				return this.company;
			}
			set
			{
				this.company = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs("Company"));
			}
		}

		private string manager { get; set; }

		public string Manager
		{
			get
			{
				return this.manager;
			}
			set
			{
				this.manager = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs("Manager"));
			}
		}

		private string office { get; set; }

		public string Office
		{
			get
			{
				return this.office;
			}
			set
			{
				this.office = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs("Office"));
			}
		}

		private string street { get; set; }

		public string Street
		{
			get
			{
				return this.street;
			}
			set
			{
				this.street = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs("Street"));
			}
		}

		private string poBox { get; set; }

		public string POBox
		{
			get
			{
				return this.poBox;
			}
			set
			{
				this.poBox = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs("POBox"));
			}
		}

		private string city { get; set; }

		public string City
		{
			get
			{
				return this.city;
			}
			set
			{
				this.city = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs("City"));
			}
		}

		private string state { get; set; }

		public string State
		{
			get
			{
				return this.state;
			}
			set
			{
				this.state = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs("State"));
			}
		}

		private string country { get; set; }

		public string Country
		{
			get
			{
				return this.country;
			}
			set
			{
				this.country = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs("Country"));
			}
		}

		private string zip { get; set; }

		public string Zip
		{
			get
			{
				return this.zip;
			}
			set
			{
				this.zip = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs("Zip"));
			}
		}

		private string distinguishedName { get; set; }

		public string DistinguishedName
		{
			get
			{
				return this.distinguishedName;
			}
			set
			{
				this.distinguishedName = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs("DistinguishedName"));
			}
		}

		/// <summary>
		/// Joins the non-empty parts in the order first name, initials, last name, with single
		/// spaces between them. Each partial assignment raises its own DisplayName event. For
		/// "Ann", "B", "Lee" the value passes through "Ann", "Ann ", "Ann B", "Ann B " and "Ann B
		/// Lee", so five events are raised.
		/// </summary>
		public void UpdateDisplayName()
		{
			bool flag = string.IsNullOrEmpty(this.FirstName) && string.IsNullOrEmpty(this.Initials) && string.IsNullOrEmpty(this.LastName);
			if (flag)
			{
				// If all three parts are null or empty, the result is an empty string, never null.
				this.DisplayName = "";
			}
			else
			{
				bool flag2 = !string.IsNullOrEmpty(this.FirstName);
				if (flag2)
				{
					// When FirstName is empty, this branch is skipped and DisplayName still holds
					// its earlier text; one of the resets below clears it.
					this.DisplayName = this.FirstName;
				}
				bool flag3 = !string.IsNullOrEmpty(this.Initials);
				if (flag3)
				{
					bool flag4 = string.IsNullOrEmpty(this.FirstName);
					if (flag4)
					{
						// With no first name, the initials begin the string. FirstName null and
						// Initials "J" give "J", not the old display name followed by "J".
						this.DisplayName = "";
					}
					bool flag5 = !string.IsNullOrEmpty(this.DisplayName);
					if (flag5)
					{
						// A space is added only when text already comes before the initials, so
						// the result never starts with a space.
						this.DisplayName += " ";
					}
					this.DisplayName += this.Initials;
				}
				bool flag6 = !string.IsNullOrEmpty(this.LastName);
				if (flag6)
				{
					bool flag7 = string.IsNullOrEmpty(this.FirstName) && string.IsNullOrEmpty(this.Initials);
					if (flag7)
					{
						// This reset is reached only when LastName is the sole non-empty part.
						// Combined with the earlier reset, it means every call rebuilds
						// DisplayName from scratch.
						this.DisplayName = "";
					}
					bool flag8 = !string.IsNullOrEmpty(this.DisplayName);
					if (flag8)
					{
						// For example, Initials "J" and LastName "Lee" give "J Lee", and LastName
						// "Lee" alone gives "Lee".
						this.DisplayName += " ";
					}
					this.DisplayName += this.LastName;
				}
			}
		}
	}
}
