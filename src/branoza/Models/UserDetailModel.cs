/*
 * Holds the details of one user account as independently settable properties. Most values,
 * including dates, counts and flags, are kept as strings, so callers format and parse them.
 * Xamarin.Forms is imported only for the three ImageSource properties that carry pictures for
 * display.
 */
using Xamarin.Forms;

namespace branoza.Models
{
    public class UserDetailModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string DisplayName { get; set; }
        public string CN { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public string Title { get; set; }
        public string Department { get; set; }
        public string Manager { get; set; }
        public string Company { get; set; }
        public string DirectReports { get; set; }
        public string WhenCreated { get; set; }
        public string WhenChanged { get; set; }
        public string NTLogonName { get; set; }
        public string UserLogonName { get; set; }
        public string Initials { get; set; }
        public string Description { get; set; }
        public string Office { get; set; }
        public string Street { get; set; }
        public string POBox { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        /// <summary>
        /// Unlike its neighbours this is an int, so an unset value reads as 0 rather than null.
        /// </summary>
        public int MaxPwdAge { get; set; }
        public string Country { get; set; }
        public string Zip { get; set; }
        public string DistinguishedName { get; set; }
        public string SID { get; set; }
        public string PasswordLastSet { get; set; }
        public string Phone { get; set; }
        public string AccountExpires { get; set; }
        /// <summary>
        /// The plain and tick forms of the expiry are separate strings, and nothing here keeps them
        /// in step.
        /// </summary>
        public string AccountExpiresTicks { get; set; }
        public string MemberOf { get; set; }
        public string LastLogOff { get; set; }
        public string LastLogOn { get; set; }
        public string UserAccountControl { get; set; }
        /// <summary>
        /// The numeric and binary forms of this value are stored separately with no check that they
        /// agree.
        /// </summary>
        public string UserAccountControlBinary { get; set; }
        public string UserLock { get; set; }
        public string UserMustChangePasswordNextLogon { get; set; }
        /// <summary>
        /// Defaults to false when the account data never sets it.
        /// </summary>
        public bool IsAccountNeverExpires { get; set; }
        public ImageSource Image { get; set; }
        public string CanonicalName { get; set; }
        /// <summary>
        /// Each image property stays null until assigned.
        /// </summary>
        public ImageSource AccountIsEnabledDisabled { get; set; }
        public ImageSource AccountIsLockedUnlocked { get; set; }
    }
}
