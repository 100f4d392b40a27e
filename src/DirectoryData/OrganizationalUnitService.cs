/*
 * Reads and creates organizational-unit entries over the shared LDAP connection held in
 * App.Connection. Each read method escapes the caller's value with EscapeFilterValue and inserts
 * it into the LdapFilterWithoutCriterions format string from AppConstants. It then runs a subtree
 * search without following referrals, skips any result whose retrieval throws LdapException, and
 * maps attributes into view models through DirectoryHelper. GetOrganizationalUnits searches under
 * App.DefaultOUSet, while the detail and attribute readers search under
 * App.LoginViewModel.BaseSchema, so a prior login must have set both App members. CreateEntry
 * writes a new entry and reports failures through an alert on the main page instead of throwing.
 */
using System;
using System.Collections.Generic;
using Novell.Directory.Ldap;
using branoza;
using branoza.Common;
using branoza.Models;
using System.Linq;
using Novell.Directory.Ldap.Sasl;
using System.Security.Cryptography.X509Certificates;
using branoza.ViewModels;
using System.Net.Security;
using Xamarin.Forms;
using branoza.Models.OrganizationalUnit;
using Branoza.Services;
using Configuration;
using Directory.Entries;

namespace DirectoryData
{
    internal class OrganizationalUnitService
    {
        public OrganizationalUnitService()
        {
        }

        /// <summary>
        /// Escapes the characters that carry meaning inside an LDAP search filter value as a
        /// backslash plus two hex digits, so "Sales (EU)*" becomes "Sales \28EU\29\2a" and is
        /// matched literally instead of being read as filter syntax. Null or empty input is
        /// returned unchanged. Each character is handled once, so a backslash produced by the
        /// escaping itself is never escaped again.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value)) return value;
            var sb = new System.Text.StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\5c"); break;
                    case '*': sb.Append("\\2a"); break;
                    case '(': sb.Append("\\28"); break;
                    case ')': sb.Append("\\29"); break;
                    case '\0': sb.Append("\\00"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        public static List<OusModel> GetOrganizationalUnits(string parentDistinguishedName)
        {
            AppConstants appConstants = AppConstants.GetAppConstants();

            string ldapFilterString = appConstants.LdapFilterWithoutCriterions;

            // When the caller passes the localized AllItems text, the filter placeholder is filled
            // with an empty string instead of with that text.
            if (parentDistinguishedName == branoza.AppResources.Localization.AllItems)
            {
                parentDistinguishedName = String.Format(ldapFilterString, "");
            }
            else
            {
                // From here on the parameter holds the finished filter string, not a DN, and it is
                // passed as the filter argument of the search below.
                parentDistinguishedName = String.Format(ldapFilterString, EscapeFilterValue(parentDistinguishedName));
            }

            List<OusModel> results = new List<OusModel>();

            // These keys are read back with the same AppConfig calls in the mapping step, so the
            // two places must be changed together.
            string[] attributes = new List<string>() { AppConfig.GetText62(), AppConfig.GetText26(), AppConfig.GetText73() }.ToArray();

            LdapConnection conn = App.Connection;
            // Searches the whole subtree under App.DefaultOUSet, and the results are consumed
            // through HasMore and Next below.
            ILdapSearchResults searchResults = conn.Search(// The sub tree 
                                                          // on which to perform the search.
                                                          App.DefaultOUSet,
                                                          // The scope of the entries to search. 
                                                          // Can be SCOPE_BASE, SCOPE_ONE, or SCOPE_SUB
                                                          LdapConnection.ScopeSub,  
                                                         
                                                          // Search filter.
                                                          parentDistinguishedName,
                                                          // Attributes
                                                          attributes,
                                                          // Return attributes and values? 
                                                          false, new LdapSearchConstraints() { ReferralFollowing = false });

            while (searchResults.HasMore())
            {
                LdapEntry record = null;
                try
                {
                    // Next can throw for a single result, for example a referral when referral
                    // following is off. That result is logged and skipped, and the loop continues
                    // with the rest.
                    record = searchResults.Next();
                }
                catch (LdapException ldapException)
                {
                    // Ignore
                    Console.WriteLine(appConstants.AlertNameMessage + ldapException.LdapErrorMessage);
                    continue;
                }

                LdapAttributeSet attributeSet = record.GetAttributeSet();

                // One model is created per entry, in the order the server returns them, with no
                // deduplication or sorting.
                OusModel model = new OusModel();
                model.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText62());
                model.DistinguishedName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText26());
                model.CanonicalName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText73());

                results.Add(model);
            }
            return results;
        }

        /// <summary>
        /// Returns a detail model for the first entry that matches the escaped filter under
        /// BaseSchema. If nothing matches or every result fails to load, the new OUDetailModel
        /// comes back with none of its fields set here, so a miss is not signalled by null.
        /// </summary>
        public static OUDetailModel GetOrganizationalUnitDetail(string distinguishedName)
        {
            AppConstants appConstants = AppConstants.GetAppConstants();

            string ldapFilterString = appConstants.LdapFilterWithoutCriterions;

            distinguishedName = String.Format(ldapFilterString, EscapeFilterValue(distinguishedName));

            OUDetailModel result = new OUDetailModel();

           

            List<string> attributes = new List<string>() { AppConfig.GetText62(), AppConfig.GetText26(), AppConfig.GetText18(), AppConfig.GetText69(), AppConfig.GetText63(), AppConfig.GetText73() };

            LdapConnection conn = App.Connection;
            ILdapSearchResults searchResults = conn.Search(// The sub tree 
                                                          // on which to perform the search.
                                                          App.LoginViewModel.BaseSchema,
                                                          // The scope of the entries to search. 
                                                          // Can be SCOPE_BASE, SCOPE_ONE, or SCOPE_SUB
                                                          LdapConnection.ScopeSub,

                                                          // Search filter.
                                                          distinguishedName,
                                                          // Attributes
                                                         attributes.ToArray(),
                                                          // Return attributes and values? 
                                                          false, new LdapSearchConstraints() { ReferralFollowing = false });

            while (searchResults.HasMore())
            {
                LdapEntry record = null;
                try
                {
                    record = searchResults.Next();
                }
                catch (LdapException ldapException)
                {
                    // Ignore
                    Console.WriteLine(appConstants.AlertNameMessage + ldapException.LdapErrorMessage);
                    continue;
                }

                LdapAttributeSet attributeSet = record.GetAttributeSet();

                result.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText62());
                result.DistinguishedName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText26());
                result.Description = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText18());
                result.ManagedBy = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText69());
                result.CanonicalName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText73());
                // The image is set only here, so it stays unset when no entry is read.
                result.OUImage = ImageSource.FromFile(AppConfig.GetText83());

                // Stops after the first entry that is read successfully, so later matches are
                // never retrieved.
                break;
            }
            return result;
        }

        /// <summary>
        /// Lists every attribute of the entries that match the escaped filter as key/value pairs,
        /// minus three excluded keys, and converts some values into readable text. Attributes from
        /// all matching entries go into one list, which is sorted by key before it is returned.
        /// </summary>
        public static List<AttributesModel> GetEntryAttributes(string distinguishedName)
        {
            AppConstants appConstants = AppConstants.GetAppConstants();

            distinguishedName = String.Format(appConstants.LdapFilterWithoutCriterions, EscapeFilterValue(distinguishedName));

            List<AttributesModel> results = new List<AttributesModel>();

            // Keys left out of the result. List.Contains uses ordinal string equality, so these
            // must match the attribute keys exactly, including case.
            List<string> excludes = new List<string>();
            excludes.Add(AppConfig.GetText70());
            excludes.Add(AppConfig.GetText12());
            excludes.Add(AppConfig.GetText31());


            LdapConnection conn = App.Connection;
            // Passing null as the attribute list asks for all user attributes of each entry, and
            // the exclude list is applied to that full set afterwards.
            ILdapSearchResults searchResults = conn.Search(// The sub tree 
                                                          // on which to perform the search.
                                                          App.LoginViewModel.BaseSchema,
                                                          // The scope of the entries to search. 
                                                          // Can be SCOPE_BASE, SCOPE_ONE, or SCOPE_SUB
                                                          LdapConnection.ScopeSub,

                                                          // Search filter.
                                                          distinguishedName,
                                                          // Attributes
                                                          null,
                                                          // Return attributes and values? 
                                                          false, new LdapSearchConstraints() { ReferralFollowing = false });

            while (searchResults.HasMore())
            {
                LdapEntry record = null;
                try
                {
                    record = searchResults.Next();
                }
                catch (LdapException ldapException)
                {
                    // Ignore
                    Console.WriteLine(appConstants.AlertNameMessage + ldapException.LdapErrorMessage);
                    continue;
                }

                LdapAttributeSet attributeSet = record.GetAttributeSet();

                attributeSet.GetEnumerator();

                var queries = attributeSet.Where(a => excludes.Contains(a.Key) == false).ToList();
                foreach (var kvp in queries)
                {
                    string name = kvp.Value.Name;
                    string value = kvp.Value.StringValue;

                    #region Conversion
                    // Each recognized attribute name selects one DirectoryHelper conversion. Names
                    // are compared exactly, and an attribute that is not listed keeps its
                    // StringValue text.
                    if (name == AppConfig.GetText30())
                    {
                        value = DirectoryHelper.TicksToDateString(value);
                    }
                    else if (name == AppConfig.GetText71())
                    {
                        value = DirectoryHelper.ParseDateString(value);
                    }
                    else if (name == AppConfig.GetText72())
                    {
                        value = DirectoryHelper.TicksToDateTimeString(value);
                    }
                    else if (name == AppConfig.GetText27())
                    {
                        value = DirectoryHelper.BytesToSid(kvp.Value.ByteValue);
                    }
                    else if (name == AppConfig.GetGuidKey())
                    {
                        // Guid(byte[]) reads the first three fields little-endian and needs
                        // exactly 16 bytes. Any other non-empty length throws ArgumentException,
                        // which is not caught in this method. Null or empty bytes leave the
                        // StringValue text in place.
                        byte[] bytes = kvp.Value.ByteValue;
                        if (bytes != null && bytes.Length > 0)
                        {
                            Guid guid = new Guid(bytes);
                            value = guid.ToString();
                        }
                    }
                    else if (name == AppConfig.GetText29())
                    {
                        value = DirectoryHelper.TicksToDateTimeString(value);
                    }
                    else if (name == AppConfig.GetText14())
                    {
                        value = DirectoryHelper.ParseDateString(value);
                    }
                    else if (name == AppConfig.GetText13())
                    {
                        value = DirectoryHelper.ParseDateString(value);
                    }

                    #endregion

                    AttributesModel model = new AttributesModel();
                    model.Key = name;
                    model.Value = value;

                    results.Add(model);
                }

            }
            // OrderBy is stable and uses the default culture-aware string comparer, so equal keys,
            // such as the same name from two matched entries, keep their read order.
            results = results.OrderBy(a => a.Key).ToList();
            return results;
        }

        /// <summary>
        /// Adds an organizational unit under ou.OU with RDN OU=ou.CN, and returns true once the
        /// server accepts it. Failures show an alert and return false without rethrowing.
        /// </summary>
        public static bool CreateEntry(DirectoryEntry ou)
        {
            AppConstants appConstants = AppConstants.GetAppConstants();

            try
            {
                LdapAttributeSet attributeSet = new LdapAttributeSet();
                // Marks the new entry as an organizationalUnit object, and the display name goes
                // into the GetText62 attribute.
                attributeSet.Add(new LdapAttribute("objectclass", "organizationalUnit"));
                attributeSet.Add(new LdapAttribute(AppConfig.GetText62(), ou.Name));
                // ou.OU is the full DN of the parent container. Values are inserted without DN
                // escaping.
                LdapEntry newEntry = new LdapEntry("OU=" + ou.CN + "," + ou.OU, attributeSet);
                // Add is synchronous. A rejection, for example an existing entry with the same DN,
                // surfaces as LdapException and is caught below, so true means the server accepted
                // the add.
                App.Connection.Add(newEntry);
                return true;
            }
            catch (LdapException ldapException)
            {
                // The alert task is not awaited, so false is returned without waiting for the user
                // to dismiss it.
                Application.Current.MainPage.DisplayAlert(appConstants.AlertName, ldapException.Message, appConstants.AlertOk);

            }
            catch( Exception ee)
            {
                Application.Current.MainPage.DisplayAlert(appConstants.AlertName, ee.Message, appConstants.AlertOk);
            }
            return false;

        }
    }
}
