/*
 * Reads and creates directory groups over the shared LDAP connection in App.Connection, turning
 * search results into the group, member and candidate models the app shows. Each read method
 * builds a filter string, passes any typed text through EscapeFilterValue so its special
 * characters match literally, requests a fixed attribute list whose names come from AppConfig, and
 * walks the results with HasMore and Next. An entry whose read throws LdapException is logged and
 * skipped rather than ending the search. The detail and member lookups keep only the first
 * readable entry, while the search methods collect every entry. CreateGroup writes a new entry and
 * reports failure through an alert and a false return.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Novell.Directory.Ldap;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;
using Newtonsoft.Json;
using ImageCircle.Forms.Plugin.Abstractions;
using branoza;
using branoza.Models.Groups;
using Acr.UserDialogs;
using Branoza.Services;
using Configuration;
using GroupAccounts;

using System.Security.Cryptography;
using Plugin.InAppBilling;
namespace DataServices
{
    /// <summary>
    /// All members are static and hold no state of their own, so App.Connection, App.LoginViewModel
    /// and, for GetGroupMembers, App.DefaultOUSet must be set before any call.
    /// </summary>
    class LdapGroupService
    {
        public LdapGroupService()
        {


        }


        /// <summary>
        /// Returns one GroupModel per group whose cn contains the search text anywhere, searching
        /// the whole subtree under BaseSchema without following referrals; an empty list comes back
        /// when nothing matches.
        /// </summary>
        public static List<GroupModel> SearchGroups(string searchText)
        {
            // The parameter is reused to hold the filter, and the text is wrapped in wildcards on
            // both sides, so "sales" gives (&(objectClass=group)(cn=*sales*)); escaping first
            // keeps a typed * or ( literal instead of extra filter syntax.
            searchText = string.Format("(&(objectClass=group)(cn=*{0}*))", EscapeFilterValue(searchText));
            List<GroupModel> groups = new List<GroupModel>();
            // Only these five attributes are requested, so any new property read from another
            // attribute needs its name added here as well.
            string[] attributes = new List<string>() { AppConfig.GetText63(), AppConfig.GetText18(), AppConfig.GetText26(), AppConfig.GetText62(), AppConfig.GetText15() }.ToArray();
            ILdapSearchResults results = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.SCOPE_SUB, searchText, attributes, false, new LdapSearchConstraints { ReferralFollowing = false });

            // HasMore drives the loop; when Next throws LdapException the error is written to the
            // console and the loop moves on, so one failing entry does not lose the rest.
            while (results.HasMore())
            {
                LdapEntry nextEntry = null;
                try
                {
                    nextEntry = results.Next();
                }
                catch (LdapException e)
                {
                    Console.WriteLine("Error: " + e.LdapErrorMessage);
                    // Exception is thrown, go for next entry
                    continue;
                }
                LdapAttributeSet addAttributeSet = nextEntry.GetAttributeSet();
                GroupModel tg = new GroupModel();

                tg.Name = DirectoryHelper.GetAttributeString(addAttributeSet, AppConfig.GetText63());
                tg.Description = DirectoryHelper.GetAttributeString(addAttributeSet, AppConfig.GetText18());
                tg.DistinguishedName = DirectoryHelper.GetAttributeString(addAttributeSet, AppConfig.GetText26());
                tg.SamAccountName = DirectoryHelper.GetAttributeString(addAttributeSet, AppConfig.GetText15());
                var members = DirectoryHelper.GetAttributeStrings(addAttributeSet, AppConfig.GetText62());
                // The label counts the values of the multi-valued attribute, so three values give
                // "Members (3)" and a missing attribute (null) gives "Members (0)".
                tg.NoOfMembers = string.Format("Members ({0})", members == null ? 0 : members.Length);
                groups.Add(tg);
            }
            return groups;
        }

        /// <summary>
        /// Reads a single group by its account name, as every caller passes it. If no entry can be
        /// read, the model is returned with its default values.
        /// </summary>
        public static GroupDetailModel GetGroupDetail(string distinguishedName)
        {
            // The name is escaped because it is placed inside a filter value.
            distinguishedName = string.Format("(&(objectClass=group)(objectCategory=group)(|(sAMAccountName={0})))", EscapeFilterValue(distinguishedName));
            GroupDetailModel adDetail = new GroupDetailModel();
            // Ten attributes are requested; the one named by GetText68 is the raw value decoded
            // into both type and scope below.
            List<string> attributes = new List<string>() {
               AppConfig.GetText63(),
               AppConfig.GetText68(),
               AppConfig.GetText26(),
                AppConfig.GetText18(),
                AppConfig.GetText05(),
                AppConfig.GetText69(),
                AppConfig.GetText14(),
                AppConfig.GetText13(),
                AppConfig.GetText62(),
                AppConfig.GetText73(),
            };

            ILdapSearchResults results = App.Connection.Search(App.LoginViewModel.BaseSchema,
                                                                LdapConnection.SCOPE_SUB,
                                                                distinguishedName,
                                                                attributes.ToArray(),
                                                                false,
                                                                new LdapSearchConstraints { ReferralFollowing = false });
            // Every path through the loop body ends in break, so only the first entry that reads
            // without an exception fills the model and any later matches are ignored.
            while (results.HasMore())
            {
                LdapEntry nextEntry = null;
                try
                {
                    nextEntry = results.Next();
                }
                catch (LdapException e)
                {
                    Console.WriteLine("Error: " + e.LdapErrorMessage);
                    // Exception is thrown, go for next entry
                    continue;
                }
                LdapAttributeSet addAttributeSet = nextEntry.GetAttributeSet();

                adDetail.Name = DirectoryHelper.GetAttributeString(addAttributeSet, AppConfig.GetText63());

                //convert int to grouptype and scope value
                string gt = DirectoryHelper.GetAttributeString(addAttributeSet, AppConfig.GetText68());
                // Type and scope both come from the same raw string gt through two DirectoryHelper
                // mappings; GroupType is the value the image checks below and the filter choice in
                // GetAddRemoveGroupOptions compare against.
                adDetail.GroupType = DirectoryHelper.MapSkuToCode(gt);
                adDetail.GroupScope = DirectoryHelper.MapSkuToGroup(gt);

                adDetail.DistinguishedName = DirectoryHelper.GetAttributeString(addAttributeSet, AppConfig.GetText26());
                adDetail.Description = DirectoryHelper.GetAttributeString(addAttributeSet, AppConfig.GetText18());
                adDetail.Email = DirectoryHelper.GetAttributeString(addAttributeSet, AppConfig.GetText05());
                adDetail.ManagedBy = DirectoryHelper.GetAttributeString(addAttributeSet, AppConfig.GetText69());
                adDetail.WhenChanged = DirectoryHelper.GetAttributeString(addAttributeSet, AppConfig.GetText14());
                adDetail.WhenCreated = DirectoryHelper.GetAttributeString(addAttributeSet, AppConfig.GetText13());
                // The raw date strings are stored first and then replaced by their parsed form, so
                // WhenCreated and WhenChanged end up holding whatever ParseDateString returns.
                adDetail.WhenCreated = DirectoryHelper.ParseDateString(adDetail.WhenCreated);
                adDetail.WhenChanged = DirectoryHelper.ParseDateString(adDetail.WhenChanged);
                var members = DirectoryHelper.GetAttributeStrings(addAttributeSet, AppConfig.GetText62());
                adDetail.NoOfMembers = string.Format("Members ({0})", members == null ? 0 : members.Length);
                adDetail.CanonicalName = DirectoryHelper.GetAttributeString(addAttributeSet, AppConfig.GetText73());
                // A default image is set first; the checks below replace it for Universal, Global
                // and DomainLocal, DomainLocalSec assigns the same GetText51 image, and any other
                // GroupType keeps the default.
                adDetail.GroupTypeImage = ImageSource.FromFile(AppConfig.GetText51());
                if (adDetail.GroupType == "Universal")
                {
                    adDetail.GroupTypeImage = ImageSource.FromFile(AppConfig.GetText47());
                    break;
                }
                //global
                if (adDetail.GroupType == "Global")
                {
                    adDetail.GroupTypeImage = ImageSource.FromFile(AppConfig.GetText48());
                    break;
                }

                //Domain local
                if (adDetail.GroupType == "DomainLocal")
                {
                    adDetail.GroupTypeImage = ImageSource.FromFile(AppConfig.GetText49());
                    break;
                }

                if (adDetail.GroupType == "DomainLocalSec")
                {
                    adDetail.GroupTypeImage = ImageSource.FromFile(AppConfig.GetText51());
                }
                break;
            }
            return adDetail;
        }

        /// <summary>
        /// Lists the members of the group with the given account name, one GroupMemberModel per
        /// value of the GetText62 attribute. Unlike the other lookups it searches under
        /// App.DefaultOUSet, so a group outside that base yields an empty list.
        /// </summary>
        public static List<GroupMemberModel> GetGroupMembers(string distinguishedName)
        {
            distinguishedName = string.Format("(&(objectClass=group)(objectCategory=group)(|(sAMAccountName={0})))", EscapeFilterValue(distinguishedName));
            List<GroupMemberModel> groupMembers = new List<GroupMemberModel>();
            List<string> attributes = new List<string>() {
                AppConfig.GetText62(),
            };

            ILdapSearchResults results = App.Connection.Search(App.DefaultOUSet,
                                                                LdapConnection.SCOPE_SUB,
                                                                distinguishedName,
                                                                attributes.ToArray(),
                                                                false,
                                                                new LdapSearchConstraints { ReferralFollowing = false });
            while (results.HasMore())
            {
                LdapEntry nextEntry = null;
                try
                {
                    nextEntry = results.Next();
                }
                catch (LdapException e)
                {
                    Console.WriteLine("Error: " + e.LdapErrorMessage);
                    // Exception is thrown, go for next entry
                    continue;
                }
                LdapAttributeSet addAttributeSet = nextEntry.GetAttributeSet();

                var members = DirectoryHelper.GetAttributeStrings(addAttributeSet, AppConfig.GetText62());

                // A group with no member values ends the loop at once and the empty list is
                // returned.
                if (members == null || members.Length == 0) { break; }

                foreach (string member in members)
                {
                    GroupMemberModel gm = new GroupMemberModel();
                    // Name comes from ExtractFirstRdnValue applied to the member value, while the
                    // full value is kept as DistinguishedName.
                    gm.Name = DirectoryHelper.ExtractFirstRdnValue(member);
                    gm.DistinguishedName = member;
                    groupMembers.Add(gm);
                }
                // Only the first readable entry contributes members.
                break;
            }
            return groupMembers;
        }


        /// <summary>
        /// Builds the candidate list for adding to a group: entries whose name starts with the
        /// search text. The group type chooses which samAccountType values are allowed.
        /// </summary>
        public static List<AddRemoveGroupModel> GetAddRemoveGroupOptions(string searchText, GroupDetailModel model)
        {
            // Default filter, used when GroupType matches none of the four cases below, including
            // a null or empty type; it allows a single samAccountType value, whereas Global,
            // Universal and DomainLocal allow two and DomainLocalSec three.
            string extraFilter = "(&(samAccountType=805306368)(name={0}*))";
            if (model.GroupType == "DomainLocalSec")
            {
                extraFilter = "(&(|(samAccountType=805306368)(samAccountType=268435456)(samAccountType=536870912))(name={0}*))";
            }
            else if (model.GroupType == "Global")
            {
                extraFilter = "(&(|(samAccountType=805306368)(samAccountType=268435456))(name={0}*))";
            }
            else if (model.GroupType == "Universal")
            {
                extraFilter = "(&(|(samAccountType=805306368)(samAccountType=268435456))(name={0}*))";
            }
            else if (model.GroupType == "DomainLocal")
            {
                extraFilter = "(&(|(samAccountType=805306368)(samAccountType=268435456))(name={0}*))";
            }
            // Empty text makes the name clause name=*, matching every entry the samAccountType
            // clause allows; a null searchText takes the else branch, where EscapeFilterValue
            // returns null and string.Format inserts nothing, giving the same filter.
            if (searchText == "")
            {
                searchText = string.Format(extraFilter, "");
            }
            else
            {
                // Escaping keeps typed wildcards literal, so only the trailing * in the filter
                // acts as a prefix match: "ab*" becomes name=ab\2a*.
                searchText = string.Format(extraFilter, EscapeFilterValue(searchText));
            }
            List<AddRemoveGroupModel> adModelList = new List<AddRemoveGroupModel>();
            // Only name, distinguished name and the member list are requested, which is all the
            // model below is filled from.
            string[] attributes = new List<string>() { AppConfig.GetText63(), AppConfig.GetText26(), AppConfig.GetText62() }.ToArray();
            ILdapSearchResults results = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.SCOPE_SUB, searchText, attributes, false, new LdapSearchConstraints { ReferralFollowing = false });

            while (results.HasMore())
            {
                LdapEntry nextEntry = null;
                try
                {
                    nextEntry = results.Next();
                }
                catch (LdapException e)
                {
                    Console.WriteLine("Error: " + e.LdapErrorMessage);
                    // Exception is thrown, go for next entry
                    continue;
                }
                AddRemoveGroupModel adModel = new AddRemoveGroupModel();
                LdapAttributeSet LdapAttribute = nextEntry.GetAttributeSet();
                adModel.Name = DirectoryHelper.GetAttributeString(LdapAttribute, AppConfig.GetText63());
                adModel.DistinguishedName = DirectoryHelper.GetAttributeString(LdapAttribute, AppConfig.GetText26());
                // Members is never left null: it starts as an empty list and is replaced only when
                // values exist, so callers can iterate it without a null check.
                var members = DirectoryHelper.GetAttributeStrings(LdapAttribute, AppConfig.GetText62());
                adModel.Members = new List<string>();
                if (members != null && members.Length > 0)
                {
                    adModel.Members = members.ToList();
                }
                adModelList.Add(adModel);
            }
            return adModelList;
        }



        /// <summary>
        /// Same shape as GetGroupMembers, but reads the single attribute named by GetText31 and
        /// searches under BaseSchema instead of DefaultOUSet; each value becomes a
        /// GroupMemberModel.
        /// </summary>
        public static List<GroupMemberModel> GetGroupMemberEntries(string distinguishedName)
        {
            distinguishedName = string.Format("(&(objectClass=group)(objectCategory=group)(|(sAMAccountName={0})))", EscapeFilterValue(distinguishedName));
            List<GroupMemberModel> groupMembers = new List<GroupMemberModel>();
            List<string> attributes = new List<string>() {
                AppConfig.GetText31(),
            };

            ILdapSearchResults results = App.Connection.Search(App.LoginViewModel.BaseSchema,
                                                                LdapConnection.SCOPE_SUB,
                                                                distinguishedName,
                                                                attributes.ToArray(),
                                                                false,
                                                                new LdapSearchConstraints { ReferralFollowing = false });
            while (results.HasMore())
            {
                LdapEntry nextEntry = null;
                try
                {
                    nextEntry = results.Next();
                }
                catch (LdapException e)
                {
                    Console.WriteLine("Error: " + e.LdapErrorMessage);
                    // Exception is thrown, go for next entry
                    continue;
                }
                LdapAttributeSet addAttributeSet = nextEntry.GetAttributeSet();

                var members = DirectoryHelper.GetAttributeStrings(addAttributeSet, AppConfig.GetText31());

                // No values ends the search with an empty list.
                if (members == null || members.Length == 0) { break; }

                foreach (string member in members)
                {
                    GroupMemberModel gm = new GroupMemberModel();
                    gm.Name = DirectoryHelper.ExtractFirstRdnValue(member);
                    gm.DistinguishedName = member;
                    groupMembers.Add(gm);
                }
                // Only the first readable entry is used, as in GetGroupMembers.
                break;
            }
            return groupMembers;
        }



        /// <summary>
        /// Variant of GetAddRemoveGroupOptions that filters by objectcategory and objectclass
        /// instead of samAccountType; the returned models are built the same way.
        /// </summary>
        public static List<AddRemoveGroupModel> GetAddRemoveGroupOptionsAlt(string searchText, GroupDetailModel model)
        {
            // This default covers Universal and any other unmatched type and admits only user
            // entries; only DomainLocalSec also admits groups, and the Global and DomainLocal
            // filters match the same entries as this default.
            string extraFilter = "(&(objectcategory=user)(objectclass=user)(name={0}*))";
            if (model.GroupType == "DomainLocalSec")
            {
                extraFilter = "(&(|(objectcategory=user)(objectcategory=group))(name={0}*))";
            }
            else if (model.GroupType == "Global")
            {
                extraFilter = "(&(objectcategory=user)(objectclass=user)(|(name={0}*)))";
            }
            else if (model.GroupType == "DomainLocal")
            {
                extraFilter = "(&(objectcategory=user)(objectclass=user)(name={0}*))";
            }

            // Empty or null search text behaves as in GetAddRemoveGroupOptions, matching every
            // entry of the allowed kinds.
            if (searchText == "")
            {
                searchText = string.Format(extraFilter, "");
            }
            else
            {
                searchText = string.Format(extraFilter, EscapeFilterValue(searchText));
            }
            List<AddRemoveGroupModel> adModelList = new List<AddRemoveGroupModel>();
            string[] attributes = new List<string>() { AppConfig.GetText63(), AppConfig.GetText26(), AppConfig.GetText62() }.ToArray();
            ILdapSearchResults results = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.SCOPE_SUB, searchText, attributes, false, new LdapSearchConstraints { ReferralFollowing = false });

            while (results.HasMore())
            {
                LdapEntry nextEntry = null;
                try
                {
                    nextEntry = results.Next();
                }
                catch (LdapException e)
                {
                    Console.WriteLine("Error: " + e.LdapErrorMessage);
                    // Exception is thrown, go for next entry
                    continue;
                }
                AddRemoveGroupModel adModel = new AddRemoveGroupModel();
                LdapAttributeSet LdapAttribute = nextEntry.GetAttributeSet();
                adModel.Name = DirectoryHelper.GetAttributeString(LdapAttribute, AppConfig.GetText63());
                adModel.DistinguishedName = DirectoryHelper.GetAttributeString(LdapAttribute, AppConfig.GetText26());
                // As in GetAddRemoveGroupOptions, Members ends up an empty list rather than null
                // when no values exist.
                var members = DirectoryHelper.GetAttributeStrings(LdapAttribute, AppConfig.GetText62());
                adModel.Members = new List<string>();
                if (members != null && members.Length > 0)
                {
                    adModel.Members = members.ToList();
                }
                adModelList.Add(adModel);
            }
            return adModelList;
        }

        /// <summary>
        /// Adds a new group entry under model.OU and returns true on success. Any exception, LDAP
        /// or otherwise, shows its message in an alert on the current main page and the method
        /// returns false, so callers never see the exception.
        /// </summary>
        public static bool CreateGroup(DirectoryGroup model)
        {
            try
            {
                LdapAttributeSet ldapAttributeSet = new LdapAttributeSet();
                ldapAttributeSet.Add(new LdapAttribute("objectClass", "group"));
                ldapAttributeSet.Add(new LdapAttribute(AppConfig.GetText63(), model.Name));
                // Type and scope are combined into one attribute value by ResolveProductKey;
                // GetGroupDetail later reads that same attribute back and splits it with
                // MapSkuToCode and MapSkuToGroup.
                string groupTypeValue = DirectoryHelper.ResolveProductKey(model.GroupType, model.GroupScope);
                ldapAttributeSet.Add(new LdapAttribute(AppConfig.GetText68(), groupTypeValue));
                ldapAttributeSet.Add(new LdapAttribute(AppConfig.GetText15(), model.SamAccountName));
                // The DN is plain concatenation: CN "Sales" with OU "OU=Groups,DC=x" gives
                // CN=Sales,OU=Groups,DC=x. model.CN forms the DN while model.Name fills the name
                // attribute, so the two can differ.
                LdapEntry adEntry = new LdapEntry("CN=" + model.CN + "," + model.OU, ldapAttributeSet);
                App.Connection.Add(adEntry);
                return true;
            }
            catch (LdapException e)
            {
                // DisplayAlert is not awaited, so false is returned without waiting for the user
                // to close the alert.
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", e.Message, "Okay");
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", e.Message, "Okay");
            }
            return false;
        }

        /// <summary>
        /// Replaces each of five characters that carry meaning inside a filter value with a
        /// backslash and its two-digit hex code, leaving all others as they are, so "a(b)" becomes
        /// a\28b\29. Null and empty input come back unchanged, which the search methods rely on
        /// when formatting their filters.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            StringBuilder escaped = new StringBuilder();
            foreach (char c in value)
            {
                switch (c)
                {
                    // The backslash itself is escaped too; otherwise a backslash typed by the user
                    // would start an escape sequence of its own.
                    case '\\': escaped.Append("\\5c"); break;
                    case '*': escaped.Append("\\2a"); break;
                    case '(': escaped.Append("\\28"); break;
                    case ')': escaped.Append("\\29"); break;
                    case '\0': escaped.Append("\\00"); break;
                    default: escaped.Append(c); break;
                }
            }
            return escaped.ToString();
        }
    }
}
