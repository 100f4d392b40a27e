/*
 * Searches, reads and creates computer objects in an LDAP directory over the shared
 * App.Connection, and maps the returned attributes onto view models. SearchComputers builds a cn
 * prefix filter and returns one ComputerModel per entry it can read. GetComputerDetails looks up
 * one computer by sAMAccountName and fills a single ComputerDetailModel. AddComputer writes a new
 * entry and shows an alert on failure. Both searches pass the caller's text through
 * EscapeFilterValue before it goes into a Resources template, so parentheses or backslashes in
 * input cannot change the filter's structure.
 */
using branoza;
using branoza.Models.Computers;
using Branoza.Services;
using Configuration;
using Novell.Directory.Ldap;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UserDetails;
using Xamarin.Forms;

namespace ComputerDirectory
{
    internal class LdapComputerService
    {
        #region Public Methods

        #region SearchComputers
        /// <summary>
        /// Matches computers whose cn starts with the given text, searching the whole subtree under
        /// App.DefaultOUSet. For example "PC(1)" becomes (cn=PC\281\29*), while "PC*1" keeps its
        /// star and acts as a wildcard.
        /// </summary>
        public static List<ComputerModel> SearchComputers(string filter)
        {
            string strFilter = Resources.filterTemplate;
            // A lone "*" means match all: formatting the empty string leaves only the template's
            // own trailing star, giving (cn=*).
            if (filter == "*")
            {
                strFilter = string.Format(strFilter, "");
            }
            else
            {
                strFilter = string.Format(strFilter, EscapeFilterValue(filter, true));
            }

            List<ComputerModel> lstComputers = new List<ComputerModel>();
            String[] attrs = (new List<string> { "Name", "dnsHostName", "DistinguishedName", "sAMAccountName", "userAccountControl", "CanonicalName" }).ToArray();

            // With referral following off, the library does not chase referrals to other servers.
            // A referral instead surfaces as an LdapException from Next and is skipped by the
            // catch below.
            ILdapSearchResults searchResults = App.Connection.Search(
                    App.DefaultOUSet,
                    LdapConnection.SCOPE_SUB,
                    strFilter,
                    attrs,
                    false,
                   (new LdapSearchConstraints() { ReferralFollowing = false }));


            while (searchResults.HasMore())
            {
                LdapEntry nextEntry = null;
                try
                {
                    // Next can throw for a single entry. Catching it here lets the loop keep
                    // collecting the remaining entries instead of losing the whole list.
                    nextEntry = searchResults.Next();
                }
                catch (LdapException e)
                {
                    Console.WriteLine("Error: " + e.LdapErrorMessage);
                    // Exception is thrown, go for next entry
                    continue;
                }
                LdapAttributeSet attributeSet = nextEntry.GetAttributeSet();

                ComputerModel item = new ComputerModel();
                item.Name = DirectoryHelper.GetAttributeString(attributeSet, "Name");
                item.DNSHostName = DirectoryHelper.GetAttributeString(attributeSet, "dnsHostName");
                item.DistinguishedName = DirectoryHelper.GetAttributeString(attributeSet, "DistinguishedName");
                item.SamAccountName = DirectoryHelper.GetAttributeString(attributeSet, "sAMAccountName");
                item.CanonicalName = DirectoryHelper.GetAttributeString(attributeSet, "CanonicalName");
                // userAccountControl is turned into a binary string, and the flag check reads a
                // bit from that string. Text that int.Parse cannot read throws out of the method,
                // because only LdapException from Next is caught.
                bool result = DirectoryHelper.HasFlagAtOffset2(DirectoryHelper.ToBinaryString(int.Parse(DirectoryHelper.GetAttributeString(attributeSet, "userAccountControl"))));
                // The flag decides which image file is shown: true picks the GetText45 file and
                // false picks the GetText46 file.
                item.AccountIsEnabledDisabled = ImageSource.FromFile(result ? AppConfig.GetText45() : AppConfig.GetText46());

                lstComputers.Add(item);
            }

            return lstComputers;
        }
        #endregion SearchComputers

        #region GetComputerDetails
        /// <summary>
        /// Looks up one computer by exact sAMAccountName under App.LoginViewModel.BaseSchema, not
        /// under DefaultOUSet. Stars are escaped here, so "PC*" matches only the literal name
        /// "PC\2a". If no entry is read, the method returns a model that still has its default
        /// values.
        /// </summary>
        public static ComputerDetailModel GetComputerDetails(string filter)
        {
            string strFilter = string.Format(Resources.filterDetailTemplate, EscapeFilterValue(filter, false));

            ComputerDetailModel item = new ComputerDetailModel();

            List<string> lstAttribs = new List<string>
            {
                "Name",
                "dnsHostName",
                "distinguishedName",
                "userAccountControl",
                "Description",
                "operatingSystem",
                "operatingSystemVersion",
                "operatingSystemServicePack",
                "whenChanged",
                "whenCreated",
                "objectSid",
                "pwdLastSet",
                "lastLogon",
                "lastLogoff",
                "CanonicalName"
            };
            String[] attrs = lstAttribs.ToArray();

            ILdapSearchResults searchResults = App.Connection.Search(
                    App.LoginViewModel.BaseSchema,
                    LdapConnection.SCOPE_SUB,
                    strFilter,
                    attrs,
                    false,
                   (new LdapSearchConstraints() { ReferralFollowing = false }));


            // Every path through the body ends in break, so at most one entry is processed: the
            // first one that Next returns without throwing.
            while (searchResults.HasMore())
            {
                LdapEntry nextEntry = null;
                try
                {
                    nextEntry = searchResults.Next();
                }
                catch (LdapException e)
                {
                    Console.WriteLine("Error: " + e.LdapErrorMessage);
                    // Exception is thrown, go for next entry
                    continue;
                }
                LdapAttributeSet attributeSet = nextEntry.GetAttributeSet();

                item.Name = DirectoryHelper.GetAttributeString(attributeSet, "Name");
                item.DNSHostName = DirectoryHelper.GetAttributeString(attributeSet, "dnsHostName");
                item.DistinguishedName = DirectoryHelper.GetAttributeString(attributeSet, "distinguishedName");
                item.UserAccountControl = DirectoryHelper.GetAttributeString(attributeSet, "userAccountControl");
                item.Description = DirectoryHelper.GetAttributeString(attributeSet, "Description");
                item.OperatingSystem = DirectoryHelper.GetAttributeString(attributeSet, "operatingSystem");
                item.OperatingSystemVersion = DirectoryHelper.GetAttributeString(attributeSet, "operatingSystemVersion");
                item.OperatingSystemServicePack = DirectoryHelper.GetAttributeString(attributeSet, "operatingSystemServicePack");
                item.WhenChanged = DirectoryHelper.GetAttributeString(attributeSet, "whenChanged");
                item.WhenCreated = DirectoryHelper.GetAttributeString(attributeSet, "whenCreated");
                item.PasswordLastSet = DirectoryHelper.GetAttributeString(attributeSet, "pwdLastSet");
                item.LastLogOn = DirectoryHelper.GetAttributeString(attributeSet, "lastLogon");
                item.LastLogOff = DirectoryHelper.GetAttributeString(attributeSet, "lastLogoff");

                // The raw strings read above are overwritten in place with their converted forms.
                // Tick counts go through TicksToDateTimeString and the when* timestamps go through
                // ParseDateString, so each conversion must run after its raw read.
                item.PasswordLastSet = DirectoryHelper.TicksToDateTimeString(item.PasswordLastSet);
                item.LastLogOn = DirectoryHelper.TicksToDateTimeString(item.LastLogOn);
                item.LastLogOff = DirectoryHelper.TicksToDateTimeString(item.LastLogOff);
                item.WhenCreated = DirectoryHelper.ParseDateString(item.WhenCreated);
                item.WhenChanged = DirectoryHelper.ParseDateString(item.WhenChanged);

                byte[] sid = DirectoryHelper.GetAttributeBytes(attributeSet, "objectSid");

                // The binary form is computed once and reused for both the account type and the
                // enabled flag below. int.Parse fails here as well if userAccountControl is
                // missing or not numeric.
                item.UserAccountControlBinary = DirectoryHelper.ToBinaryString(int.Parse(item.UserAccountControl));

                item.DCType = DirectoryHelper.GetAccountTypeSuffix(item.UserAccountControlBinary);
                item.SID = DirectoryHelper.BytesToSid(sid);

                bool result = DirectoryHelper.HasFlagAtOffset2(item.UserAccountControlBinary);
                item.AccountIsEnabledDisabled = ImageSource.FromFile(result ? AppConfig.GetText45() : AppConfig.GetText46());

                item.CanonicalName = DirectoryHelper.GetAttributeString(attributeSet, "CanonicalName");

                // Actions are offered for every account type except "DomainController".
                item.ShowActionOption = true;
                if (item.DCType == "DomainController")
                {
                    item.ShowActionOption = false;
                }
                // GetText53 is the default computer image. A domain controller replaces it with
                // GetText54, and either way the loop ends.
                item.ComputerTypeImage = ImageSource.FromFile(AppConfig.GetText53());
                if (item.DCType == "DomainController")
                {
                    item.ComputerTypeImage = ImageSource.FromFile(AppConfig.GetText54());
                    break;
                }
                if (item.DCType != "DomainController")
                {
                    break;
                }
                item.ComputerTypeImage = ImageSource.FromFile(AppConfig.GetText52());
                break;
            }

            return item;
        }
        #endregion GetComputerDetails

        /// <summary>
        /// Creates a computer entry whose DN is "CN=" + CN + "," + OU. For example, CN "PC01" and
        /// OU "OU=Lab,DC=corp" give "CN=PC01,OU=Lab,DC=corp". Returns true only when Add succeeds.
        /// </summary>
        public static bool AddComputer(UserDetailsViewModel computer)
        {

            try
            {
                LdapAttributeSet attributeSet = new LdapAttributeSet();
                attributeSet.Add(new LdapAttribute("objectclass", "Computer"));
                attributeSet.Add(new LdapAttribute("Name", computer.Name));
                attributeSet.Add(new LdapAttribute("userAccountControl", computer.UserAccountControl));
                string dn = "CN=" + computer.CN + "," + computer.OU;
                LdapEntry newEntry = new LdapEntry(dn, attributeSet);
                App.Connection.Add(newEntry);
                return true;
                
            }
            catch (LdapException ex)
            {
                // DisplayAlert is not awaited, so false is returned at once while the alert is
                // still on screen.
                Application.Current.MainPage.DisplayAlert(Resources.error, ex.Message, Resources.cancel);
            }
            catch (Exception ex)
            {
                Application.Current.MainPage.DisplayAlert(Resources.error, ex.Message, Resources.cancel);
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Escapes the characters that carry meaning in an LDAP filter value, writing each one as a
        /// backslash followed by its two-digit hex code. For example, with keepWildcards false,
        /// "a(b)*" becomes "a\28b\29\2a". Null or empty input is returned unchanged.
        /// </summary>
        private static string EscapeFilterValue(string value, bool keepWildcards)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            StringBuilder escaped = new StringBuilder();
            // Each character is handled exactly once in a single pass, so the backslashes added by
            // escaping are never escaped again.
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\':
                        escaped.Append("\\5c");
                        break;
                    case '(':
                        escaped.Append("\\28");
                        break;
                    case ')':
                        escaped.Append("\\29");
                        break;
                    case '\0':
                        escaped.Append("\\00");
                        break;
                    case '*':
                        // SearchComputers passes true so users can type their own wildcards.
                        // GetComputerDetails passes false so that its lookup stays an exact match.
                        escaped.Append(keepWildcards ? "*" : "\\2a");
                        break;
                    default:
                        escaped.Append(c);
                        break;
                }
            }
            return escaped.ToString();
        }
    }

}

namespace ComputerDirectory
{
    /// <summary>
    /// Computer filter templates (one {0} each) and alert texts.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The star after {0} turns every search into a prefix match on cn.
        /// </summary>
        public static string filterTemplate = "(&(objectClass=computer)(cn={0}*))";
        public static string filterDetailTemplate = "(&(objectClass=computer)(sAMAccountName={0}))";
        public static string error = "Error";
        public static string cancel = "Cancel";
    }
}
