/*
 * Runs LDAP searches on branoza.App.Connection and turns the returned entries into BrowseModel,
 * UserModel, GroupModel and ComputerModel objects with type and status icons. The three browse
 * methods pick a filter template from folderType, put the escaped user text into it with
 * EscapeFilterValue, and search only the direct children of baseDn. They differ in how results
 * arrive: GetBrowseList uses one plain search, GetBrowsePage fetches one server-sorted
 * virtual-list window, and GetAllBrowseItems repeats paged requests, handing each returned cookie
 * to the next request. The Find methods search the whole subtree under the login base and keep the
 * first entry they read. Every search turns referral following off, and a failed entry read is
 * logged to the console and skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using branoza.Models.Browse;
using Novell.Directory.Ldap;
using Novell.Directory.Ldap.Controls;
using Novell.Directory.Ldap.Asn1;
using branoza.Models;
using branoza.Models.Groups;
using branoza.Models.Computers;
using branoza.Helpers;
using Branoza.Services;
using Configuration;

namespace branoza.DirectoryBrowsing
{
    /// <summary>
    /// Static LDAP queries over the shared branoza.App.Connection. Each method builds a filter,
    /// searches, and maps the returned entries onto view models with type and status icons.
    /// </summary>
    class DirectoryBrowser
    {
        /// <summary>
        /// Returns the direct children of baseDn that match the folder's filter template, using one
        /// search with no paging control. Users and groups get subtitles here, which the other
        /// browse methods do not set. The list is then ordered by object class.
        /// </summary>
        public static List<BrowseModel> GetBrowseList(string filter, string baseDn, int folderType)
        {
            // Any folderType other than the four checked keeps COMMON.RES_SEARCH_SCRIPT_ALL.
            // GetBrowsePage and GetAllBrowseItems use a string-table template as their default
            // instead.
            string searchScript = COMMON.RES_SEARCH_SCRIPT_ALL;
            if (folderType == (int)ENUMS.FOLDER_TYPE.USER)
                searchScript = COMMON.RES_SEARCH_SCRIPT_USER;
            else if (folderType == (int)ENUMS.FOLDER_TYPE.GROUP)
                searchScript = COMMON.RES_SEARCH_SCRIPT_GRP;
            else if (folderType == (int)ENUMS.FOLDER_TYPE.INFOLDER)
                searchScript = COMMON.RES_SEARCH_SCRIPT_COMP;
            else if (folderType == (int)ENUMS.FOLDER_TYPE.ORGUNIT)
                searchScript = COMMON.RES_SEARCH_SCRIPT_ORGUNIT;
            // The template has one placeholder. Empty text fills it with nothing, and other text
            // is escaped first, so a(b goes in as a\28b. A null filter is not equal to "", so it
            // goes through EscapeFilterValue and comes back as null, which string.Format inserts
            // as an empty string.
            if (filter == "")
                filter = string.Format(searchScript, "");
            else
                filter = string.Format(searchScript, EscapeFilterValue(filter));
            List<BrowseModel> browseItems = new List<BrowseModel>();

            // Only these attributes come back from the server, so every name read below must be in
            // the list. GetText08 and GetText62 are requested only for the subtitles.
            string[] attributes = new List<string>
            {
                AppConfig.GetText63(),
                AppConfig.GetText26(),
                AppConfig.GetText15(),
                AppConfig.GetText74(),
                AppConfig.GetText73(),
                AppConfig.GetText34(),
                AppConfig.GetText08(),
                AppConfig.GetText62(),
                AppConfig.GetText60(),
            }.ToArray();

            LdapSearchConstraints constraints = new LdapSearchConstraints();
            // With following turned off, a reference the server returns is not chased to another
            // server, and reading it can fail in the try block below.
            constraints.ReferralFollowing = false;
            // SCOPE_ONE returns entries exactly one level below baseDn. It excludes baseDn itself
            // and anything deeper.
            ILdapSearchResults allEntries = branoza.App.Connection.Search(baseDn, LdapConnection.SCOPE_ONE, filter, attributes, false, constraints);
            while (allEntries.HasMore())
            {
                LdapEntry entry = null;
                try
                {
                    // An LdapException from one entry only drops that entry, and the loop goes on
                    // while HasMore is true.
                    entry = allEntries.Next();
                }
                catch (LdapException ex)
                {
                    Console.WriteLine(COMMON.EXCEPTION_CODE_SEARCH + ex.LdapErrorMessage);
                    continue;
                }

                LdapAttributeSet attributeSet = entry.GetAttributeSet();
                BrowseModel item = new BrowseModel();
                item.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                item.DistinguishedName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText26());
                item.SamAccountName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());
                item.CanonicalName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText73());
                string[] objectClasses = DirectoryHelper.GetAttributeStrings(attributeSet, AppConfig.GetText74());
                // Only the last value of the multi-valued class attribute is kept. For values a, b
                // and c, ObjectClass becomes c. When the attribute is absent, ObjectClass stays
                // unset and no branch below matches.
                if (objectClasses != null && objectClasses.Length > 0) item.ObjectClass = objectClasses[objectClasses.Length - 1];


                string userAccountControl = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText34());
                string uacBits = string.Empty;

                // A missing value leaves uacBits empty. A value that is not an integer makes
                // int.Parse throw FormatException, which is not caught here and ends the whole
                // method.
                if (!string.IsNullOrEmpty(userAccountControl))
                    uacBits = DirectoryHelper.ToBinaryString(int.Parse(userAccountControl));
                bool isEnabled = DirectoryHelper.HasFlagAtOffset2(uacBits);


                // This icon is the default, kept for any ObjectClass the chain below does not
                // match.
                item.Type = ImageSource.FromFile(AppConfig.GetText80());
                if (item.ObjectClass == COMMON.INETORGPERSON_CLASS)
                {
                    item.Subtitle = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText08());
                    item.Type = ImageSource.FromFile(isEnabled ? AppConfig.GetText42() : AppConfig.GetText43());
                    // The lock state comes from the attribute named by GetText60 through
                    // IsMatchValue. The lock image is set only for this class.
                    bool isLocked = DirectoryHelper.IsMatchValue(DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText60()));
                    item.AccountIsLockedUnlocked = ImageSource.FromFile(isLocked ? AppConfig.GetText44() : null);
                }
                else if (item.ObjectClass == COMMON.GROUP_CLASS)
                {
                    string[] members = DirectoryHelper.GetAttributeStrings(attributeSet, AppConfig.GetText62());
                    // With three member values and, say, a template that just prints the number,
                    // the subtitle reads "Members: 3". A group with no member attribute gets 0.
                    item.Subtitle = "Members: " + string.Format(COMMON.MEMBERS_COUNT, (members != null ? members.Length : 0));
                    item.Type = ImageSource.FromFile(AppConfig.GetText77());
                }
                else if (item.ObjectClass == COMMON.PERSON_CLASS)
                {
                    item.Subtitle = "";
                    item.Type = ImageSource.FromFile(isEnabled ? AppConfig.GetText45() : AppConfig.GetText46());
                }
                else if (item.ObjectClass == COMMON.OU_CLASS)
                {
                    item.Subtitle = "";
                    item.Type = ImageSource.FromFile(AppConfig.GetText78());
                }
                else if (item.ObjectClass == COMMON.CONTAINER_CLASS)
                {
                    item.Subtitle = "";
                    item.Type = ImageSource.FromFile(AppConfig.GetText82());
                }
                else if (item.ObjectClass == COMMON.COMPUTER_CLASS)
                {
                    item.Subtitle = "";
                    item.Type = ImageSource.FromFile(AppConfig.GetText81());
                }

                // Every entry that was read successfully is added, whatever its class.
                browseItems.Add(item);
            }

            // An item's position in this list sets its rank. Containers come first, then OUs,
            // computers, inetOrgPersons, groups and persons, compared on the ObjectClass property.
            var firstorder = ExpressionHelper.CustomSortOrder<BrowseModel>(new List<string> { COMMON.CONTAINER_CLASS, COMMON.OU_CLASS, COMMON.COMPUTER_CLASS, COMMON.INETORGPERSON_CLASS, COMMON.GROUP_CLASS, COMMON.PERSON_CLASS }, "ObjectClass");
            browseItems = browseItems.AsQueryable().OrderBy(firstorder).ToList();
            return browseItems;
        }

        /// <summary>
        /// Returns one window of entries starting at startIndex, sorted by the server through the
        /// virtual list control, plus the total count the server reports. No subtitles are set. The
        /// startIndex, contentCount and currentPosition arguments are passed by value, so the
        /// caller's variables do not change.
        /// </summary>
        public static BrowseModelResponse GetBrowsePage(string filter, string baseDn, int folderType, int startIndex, int contentCount, int currentPosition)
        {
            string searchScript = Resources.StringTable.GetString2(39856);
            if (folderType == (int)ENUMS.FOLDER_TYPE.USER)
                searchScript = COMMON.RES_SEARCH_SCRIPT_USER;
            else if (folderType == (int)ENUMS.FOLDER_TYPE.GROUP)
                searchScript = COMMON.RES_SEARCH_SCRIPT_GRP;
            else if (folderType == (int)ENUMS.FOLDER_TYPE.INFOLDER)
                searchScript = COMMON.RES_SEARCH_SCRIPT_COMP;
            else if (folderType == (int)ENUMS.FOLDER_TYPE.ORGUNIT)
                searchScript = COMMON.RES_SEARCH_SCRIPT_ORGUNIT;
            if (filter == "")
                filter = string.Format(searchScript, "");
            else
                filter = string.Format(searchScript, EscapeFilterValue(filter));

            BrowseModelResponse response = new BrowseModelResponse();
            
            // The controls are set on the object returned by Clone, not on the connection's own
            // SearchConstraints.
            LdapSearchConstraints constraints = (LdapSearchConstraints)branoza.App.Connection.SearchConstraints.Clone();
            // The page size is capped by App.MaxPageSize when that value is nonzero. For example,
            // a MaxPageSize of 50 gives 50, while 0 or 500 leaves 100.
            int pageSize = 100;
            if (branoza.App.MaxPageSize != 0 && branoza.App.MaxPageSize < pageSize)
            {
                pageSize = branoza.App.MaxPageSize;
            }

            List<BrowseModel> browseItems = new List<BrowseModel>();
            string[] attributes = new List<string>
            {
                AppConfig.GetText63(),
                AppConfig.GetText26(),
                AppConfig.GetText15(),
                AppConfig.GetText74(),
                AppConfig.GetText73(),
                AppConfig.GetText34(),
                AppConfig.GetText60(),
            }.ToArray();

            // cons and constraints refer to the same object, so both the controls and the referral
            // setting reach the search at 178.
            LdapSearchConstraints cons = constraints;
            // The window asks for the entry at startIndex with 0 entries before it and up to
            // pageSize after it, passing the caller's content count as the estimate. A virtual
            // list request needs a sort control beside it, and marking that sort control critical
            // makes a server that cannot sort fail the search instead of ignoring it.
            cons.SetControls(new List<LdapControl>() {
                                new LdapVirtualListControl(startIndex, 0, pageSize, contentCount),
                                new LdapSortControl(new LdapSortKey(Resources.StringTable.GetString2(39918)), true)
            }.ToArray());

            // Cancel found reference
            constraints.ReferralFollowing = false;
            LdapSearchResults result = (LdapSearchResults)branoza.App.Connection.Search(baseDn, LdapConnection.SCOPE_ONE, filter, attributes, false, constraints);
            int fetchedCount = 0;
            result.HasMore();
            while (result.HasMore())
            {
                var sortResponse = result.ResponseControls?.OfType<LdapSortResponse>().FirstOrDefault();
                if (sortResponse != null)
                {
                    var sortResultCode = sortResponse.ResultCode;
                }

                var item = new BrowseModel();
                LdapEntry entry = null;

                try
                {
                    entry = result.Next();
                }
                catch (LdapException ex)
                {
                    Console.WriteLine(COMMON.EXCEPTION_CODE_SEARCH + ex.LdapErrorMessage);
                    continue;
                }
                // Each entry is mapped as in GetBrowseList, but without subtitles.
                LdapAttributeSet attributeSet = entry.GetAttributeSet();

                item.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                item.DistinguishedName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText26());
                item.SamAccountName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());
                item.CanonicalName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText73());
                string[] objectClasses = DirectoryHelper.GetAttributeStrings(attributeSet, AppConfig.GetText74());
                if (objectClasses != null && objectClasses.Length > 0) item.ObjectClass = objectClasses[objectClasses.Length - 1];


                string userAccountControl = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText34());
                string uacBits = string.Empty;
                if (!string.IsNullOrEmpty(userAccountControl))
                    uacBits = DirectoryHelper.ToBinaryString(int.Parse(userAccountControl));
                bool isEnabled = DirectoryHelper.HasFlagAtOffset2(uacBits);

                item.Type = ImageSource.FromFile(AppConfig.GetText80());
                if (item.ObjectClass == COMMON.INETORGPERSON_CLASS)
                {
                    item.Type = ImageSource.FromFile(isEnabled ? AppConfig.GetText42() : AppConfig.GetText43());
                    bool isLocked = DirectoryHelper.IsMatchValue(DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText60()));
                    item.AccountIsLockedUnlocked = ImageSource.FromFile(isLocked ? AppConfig.GetText44() : null);
                }
                else if (item.ObjectClass == COMMON.GROUP_CLASS)
                {
                    item.Type = ImageSource.FromFile(AppConfig.GetText77());
                }
                else if (item.ObjectClass == COMMON.PERSON_CLASS)
                {
                    item.Type = ImageSource.FromFile(isEnabled ? AppConfig.GetText45() : AppConfig.GetText46());
                }
                else if (item.ObjectClass == COMMON.OU_CLASS)
                {
                    item.Type = ImageSource.FromFile(AppConfig.GetText78());
                }
                else if (item.ObjectClass == COMMON.CONTAINER_CLASS)
                {
                    item.Type = ImageSource.FromFile(AppConfig.GetText82());
                }
                else if (item.ObjectClass == COMMON.COMPUTER_CLASS)
                {
                    item.Type = ImageSource.FromFile(AppConfig.GetText81());
                }

                browseItems.Add(item);

                // Entries skipped by the catch are not counted.
                fetchedCount += 1;
            }

            // Response controls are read after the loop, once all results have been consumed.
            // Either of two control ids counts as the virtual list response.
            LdapControl vlvControl = result.ResponseControls?.Where(rc => rc.Id == Resources.StringTable.GetString2(40022) || rc.Id == Resources.StringTable.GetString2(40072)).FirstOrDefault();
            if (vlvControl != null)
            {
                // The generic control is rebuilt as LdapVirtualListResponse so that its
                // ContentCount can be read.
                LdapVirtualListResponse control = new LdapVirtualListResponse(vlvControl.Id, vlvControl.Critical, vlvControl.GetValue());
                startIndex += pageSize;
                // ContentCount is the server's total for the filter. If the caller passed 0 and
                // the server reports 250, TotalCount becomes 250.
                contentCount = control.ContentCount;
                if (currentPosition + pageSize > contentCount)
                {
                    currentPosition = contentCount;
                }
                else
                {
                    currentPosition += fetchedCount;
                }
            }

            // When no virtual list response came back, TotalCount is the contentCount the caller
            // passed in.
            response.TotalCount = contentCount;
            response.Browses = browseItems;

            return response;
        }

        /// <summary>
        /// Reads every direct child of baseDn with the simple paged results control and requests
        /// the next page until the server returns no control or an empty cookie. All pages are
        /// merged and sorted.
        /// </summary>
        public static List<BrowseModel> GetAllBrowseItems(string filter, string baseDn, int folderType)
        {
            // The template choice and escaping work as in GetBrowsePage.
            string searchScript = Resources.StringTable.GetString2(39856);
            if (folderType == (int)ENUMS.FOLDER_TYPE.USER)
                searchScript = COMMON.RES_SEARCH_SCRIPT_USER;
            else if (folderType == (int)ENUMS.FOLDER_TYPE.GROUP)
                searchScript = COMMON.RES_SEARCH_SCRIPT_GRP;
            else if (folderType == (int)ENUMS.FOLDER_TYPE.INFOLDER)
                searchScript = COMMON.RES_SEARCH_SCRIPT_COMP;
            else if (folderType == (int)ENUMS.FOLDER_TYPE.ORGUNIT)
                searchScript = COMMON.RES_SEARCH_SCRIPT_ORGUNIT;
            if (filter == "")
                filter = string.Format(searchScript, "");
            else
                filter = string.Format(searchScript, EscapeFilterValue(filter));

            List<BrowseModel> browseItems = new List<BrowseModel>();

            string[] attributes = new List<string>
            {
                AppConfig.GetText63(),
                AppConfig.GetText26(),
                AppConfig.GetText15(),
                AppConfig.GetText74(),
                AppConfig.GetText73(),
                AppConfig.GetText34(),
                AppConfig.GetText60(),
            }.ToArray();

            // Set the initial offset to zero, to read from the beginning of the list
            int offset = 0;
            //------ Pagination block ------//
            int pageSize = 100;
            // The loop runs until a page arrives without a paging response control or with an empty cookie.
            bool isLastPage = false;
            LdapControl control = null;
            byte[] cookie = null;
            // Don't chase referrals            
            do
            {
                int count = 0;

                // The request value is a sequence of the page size and a cookie. On the first pass
                // control is null, so the cookie is empty; later passes send the cookie read from
                // the previous page.
                Asn1Sequence request = new Asn1Sequence();
                request.Add(new Asn1Integer(pageSize));
                request.Add(
                    control == null ?
                        new Asn1OctetString("") :
                        new Asn1OctetString(cookie));

                // Create the search constraints and set the maximum number of results to return
                LdapSearchConstraints constraints = new LdapSearchConstraints();
                // The control is marked not critical. A server that does not support it runs a
                // plain search and returns no response control, so the loop ends after one pass.
                constraints.SetControls(
                    new LdapControl(
                        Resources.StringTable.GetString2(39930),
                        false,
                        request.GetEncoding(new LberEncoder())));

                constraints.ReferralFollowing = false;
                // Each page is a separate search on the shared connection, with fresh constraints
                // that carry only the current paging control.
                LdapSearchResults result = (LdapSearchResults)branoza.App.Connection.Search(baseDn, LdapConnection.SCOPE_ONE, filter, attributes, false, constraints);

                while (result.HasMore())
                {
                    var item = new BrowseModel();
                    LdapEntry entry = null;

                    try
                    {
                        entry = result.Next();
                    }
                    catch (LdapException ex)
                    {
                        Console.WriteLine(COMMON.EXCEPTION_CODE_SEARCH + ex.LdapErrorMessage);
                        continue;
                    }
                    LdapAttributeSet attributeSet = entry.GetAttributeSet();

                    item.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                    item.DistinguishedName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText26());
                    item.SamAccountName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());
                    item.CanonicalName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText73());
                    string[] objectClasses = DirectoryHelper.GetAttributeStrings(attributeSet, AppConfig.GetText74());
                    if (objectClasses != null && objectClasses.Length > 0) item.ObjectClass = objectClasses[objectClasses.Length - 1];

                    string userAccountControl = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText34());
                    string uacBits = string.Empty;
                    if (!string.IsNullOrEmpty(userAccountControl))
                        uacBits = DirectoryHelper.ToBinaryString(int.Parse(userAccountControl));
                    bool isEnabled = DirectoryHelper.HasFlagAtOffset2(uacBits);

                    item.Type = ImageSource.FromFile(AppConfig.GetText80());
                    if (item.ObjectClass == COMMON.INETORGPERSON_CLASS)
                    {
                        item.Type = ImageSource.FromFile(isEnabled ? AppConfig.GetText42() : AppConfig.GetText43());
                        bool isLocked = DirectoryHelper.IsMatchValue(DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText60()));
                        item.AccountIsLockedUnlocked = ImageSource.FromFile(isLocked ? AppConfig.GetText44() : null);
                    }
                    else if (item.ObjectClass == COMMON.GROUP_CLASS)
                    {
                        item.Type = ImageSource.FromFile(AppConfig.GetText77());
                    }
                    else if (item.ObjectClass == COMMON.PERSON_CLASS)
                    {
                        item.Type = ImageSource.FromFile(isEnabled ? AppConfig.GetText45() : AppConfig.GetText46());
                    }
                    else if (item.ObjectClass == COMMON.OU_CLASS)
                    {
                        item.Type = ImageSource.FromFile(AppConfig.GetText78());
                    }
                    else if (item.ObjectClass == COMMON.CONTAINER_CLASS)
                    {
                        item.Type = ImageSource.FromFile(AppConfig.GetText82());
                    }
                    else if (item.ObjectClass == COMMON.COMPUTER_CLASS)
                    {
                        item.Type = ImageSource.FromFile(AppConfig.GetText81());
                    }

                    browseItems.Add(item);

                    // count includes only entries that were read without an exception.
                    count++;
                }
                // offset is the running total of entries read across all pages.
                offset += count;

                // The response control holding the next cookie comes with the final result. Its
                // value is a sequence of the size estimate and the cookie, which feeds the next
                // request. Without the control, or with an empty cookie, the loop stops.
                control = result.ResponseControls?.Where(rc => rc.Id == Resources.StringTable.GetString2(39930)).FirstOrDefault();
                // cookie is assigned only here, so when control is null the check at 418 stops
                // before reading cookie.Length.
                if (control != null)
                {
                    var response = new System.Formats.Asn1.AsnReader(control.GetValue(), System.Formats.Asn1.AsnEncodingRules.BER).ReadSequence();
                    response.ReadInteger();
                    cookie = response.ReadOctetString();
                    DirectoryHelper.BytesToSid(control.GetValue());
                    try
                    {
                        string cookieText = Encoding.UTF8.GetString(control.GetValue(), 0, control.GetValue().Length);
                    }
                    catch (Exception)
                    {
                    }
                }
                // If the server returns 100, 100 and then 50 entries with an empty cookie on the
                // last page, three requests run and browseItems ends with 250 items.
                isLastPage = control == null || cookie.Length == 0;
            } while (!isLastPage);

            // All pages are merged before this single sort, which uses the same class order as
            // GetBrowseList.
            var firstorder = ExpressionHelper.CustomSortOrder<BrowseModel>(new List<string> { COMMON.CONTAINER_CLASS, COMMON.OU_CLASS, COMMON.COMPUTER_CLASS, COMMON.INETORGPERSON_CLASS, COMMON.GROUP_CLASS, COMMON.PERSON_CLASS }, "ObjectClass");
            browseItems = browseItems.AsQueryable().OrderBy(firstorder).ToList();
            return browseItems;
        }

        /// <summary>
        /// Searches the whole subtree under LoginViewModel.BaseSchema and fills a UserModel from
        /// the first entry read without error. If nothing matches, the caller gets a new UserModel
        /// with no fields set.
        /// </summary>
        public static UserModel FindUser(string filter)
        {
            // FindGroup and FindComputer use this same string-table template, with the escaped
            // text put into its placeholder.
            filter = string.Format(Resources.StringTable.GetString2(39978), EscapeFilterValue(filter));
            UserModel user = new UserModel();
            string[] attributes = new List<string>
            {
                AppConfig.GetText63(),
                AppConfig.GetText15(),
                AppConfig.GetText08(),
                AppConfig.GetText06(),
                AppConfig.GetText05(),
                AppConfig.GetText26(),
                AppConfig.GetText34(),
                AppConfig.GetText60(),
            }.ToArray();

            LdapSearchConstraints constraints = new LdapSearchConstraints();
            constraints.ReferralFollowing = false;
            ILdapSearchResults allEntries = branoza.App.Connection.Search(branoza.App.LoginViewModel.BaseSchema, LdapConnection.SCOPE_SUB, filter, attributes, false, constraints);
            while (allEntries.HasMore())
            {
                LdapEntry entry = null;
                try
                {
                    entry = allEntries.Next();
                }
                catch (LdapException ex)
                {
                    Console.WriteLine(COMMON.EXCEPTION_CODE_SEARCH + ex.LdapErrorMessage);
                    continue;
                }

                LdapAttributeSet attributeSet = entry.GetAttributeSet();
                user.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                user.Email = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText05());
                user.Title = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText08());
                user.SamAccountName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());
                user.DistinguishedName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText26());
                // As in the browse methods, a missing userAccountControl gives an empty bit string.
                string uacBits = DirectoryHelper.ToBinaryString(DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText34()));
                bool isLocked = DirectoryHelper.IsMatchValue(DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText60()));
                bool isEnabled = DirectoryHelper.HasFlagAtOffset2(uacBits);
                // The lock image is set only when IsMatchValue is true for the attribute named by
                // GetText60. The enabled state chooses between the same two icons used for
                // inetOrgPerson entries in the browse lists.
                user.AccountIsLockedUnlocked = ImageSource.FromFile(isLocked ? AppConfig.GetText44() : null);
                user.AccountIsEnabledDisabled = ImageSource.FromFile(isEnabled ? AppConfig.GetText42() : AppConfig.GetText43());
                // The loop stops after the first good entry, so any further matches are ignored.
                break;
            }

            return user;
        }

        /// <summary>
        /// Works like FindUser but fills a GroupModel. It keeps the first readable match from the
        /// subtree search and returns an empty model when none is found.
        /// </summary>
        public static GroupModel FindGroup(string filter)
        {
            filter = string.Format(Resources.StringTable.GetString2(39978), EscapeFilterValue(filter));
            GroupModel group = new GroupModel();
            string[] attributes = new List<string>
            {
                AppConfig.GetText63(),
                AppConfig.GetText18(),
                AppConfig.GetText26(),
                AppConfig.GetText62(),
                AppConfig.GetText15()
            }.ToArray();

            LdapSearchConstraints constraints = new LdapSearchConstraints();
            constraints.ReferralFollowing = false;
            ILdapSearchResults allEntries = branoza.App.Connection.Search(branoza.App.LoginViewModel.BaseSchema, LdapConnection.SCOPE_SUB, filter, attributes, false, constraints);
            while (allEntries.HasMore())
            {
                LdapEntry entry = null;
                try
                {
                    entry = allEntries.Next();
                }
                catch (LdapException ex)
                {
                    Console.WriteLine(COMMON.EXCEPTION_CODE_SEARCH + ex.LdapErrorMessage);
                    continue;
                }

                LdapAttributeSet attributeSet = entry.GetAttributeSet();
                group.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                group.Description = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText18());
                group.DistinguishedName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText26());
                group.SamAccountName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());
                string[] members = DirectoryHelper.GetAttributeStrings(attributeSet, AppConfig.GetText62());
                // A group with no member attribute gets a count of 0. Otherwise the count is the
                // number of member values returned.
                group.NoOfMembers = string.Format(COMMON.MEMBERS_COUNT, (members != null ? members.Length : 0));
                break;
            }

            return group;
        }

        /// <summary>
        /// Works like FindUser but fills a ComputerModel from the first readable match, or returns
        /// an empty model.
        /// </summary>
        public static ComputerModel FindComputer(string filter)
        {
            filter = string.Format(Resources.StringTable.GetString2(39978), EscapeFilterValue(filter));
            ComputerModel computer = new ComputerModel();
            string[] attributes = new List<string>
            {
                AppConfig.GetText63(),
                AppConfig.GetText64(),
                AppConfig.GetText26(),
                AppConfig.GetText15(),
                AppConfig.GetText34()
            }.ToArray();

            LdapSearchConstraints constraints = new LdapSearchConstraints();
            constraints.ReferralFollowing = false;
            ILdapSearchResults allEntries = branoza.App.Connection.Search(branoza.App.LoginViewModel.BaseSchema, LdapConnection.SCOPE_SUB, filter, attributes, false, constraints);
            while (allEntries.HasMore())
            {
                LdapEntry entry = null;
                try
                {
                    entry = allEntries.Next();
                }
                catch (LdapException ex)
                {
                    Console.WriteLine(COMMON.EXCEPTION_CODE_SEARCH + ex.LdapErrorMessage);
                    continue;
                }

                LdapAttributeSet attributeSet = entry.GetAttributeSet();
                computer.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                computer.DNSHostName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText64());
                computer.DistinguishedName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText26());
                computer.SamAccountName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());
                // A missing userAccountControl gives an empty bit string, as in the browse methods.
                bool isEnabled = DirectoryHelper.HasFlagAtOffset2(DirectoryHelper.ToBinaryString(DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText34())));
                // This uses the same enabled and disabled icon pair as the person branch in the
                // browse methods.
                computer.AccountIsEnabledDisabled = ImageSource.FromFile(isEnabled ? AppConfig.GetText45() : AppConfig.GetText46());
                break;
            }

            return computer;
        }

        /// <summary>
        /// Makes user text usable inside a filter template by replacing each of backslash, '(', ')'
        /// and NUL with a backslash and two hex digits. For example, x(1)\ becomes x\281\29\5c.
        /// Null or empty input is returned as is, and every other character is copied unchanged.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            StringBuilder escaped = new StringBuilder();
            foreach (char c in value)
            {
                switch (c)
                {
                    // The backslash is escaped per character in one pass, so the backslashes this
                    // method adds are never escaped a second time.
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
                    default:
                        escaped.Append(c);
                        break;
                }
            }
            return escaped.ToString();
        }
    }
}
