/*
 * Static helpers that send every directory read and write through the shared LDAP connection in
 * App.Connection and turn the returned entries into the app's view models. Search methods build a
 * filter by putting caller text into format strings from AppResources, and most of them escape
 * that text first with EscapeFilterValue. They search under App.LoginViewModel.BaseSchema, except
 * SearchUsers, which uses App.DefaultOUSet, and copy the attributes named by AppConfig into
 * UserModel, UserDetailModel, GroupsModel, MoveModel, DirectReportsModel or AttributesModel lists.
 * Write methods add, modify, rename or delete entries and report the outcome as a bool; Move,
 * CreateUser and UpdateUser also show an alert on the current main page when they fail.
 * App.Connection must already be set up before any call, since every method uses it directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Novell.Directory.Ldap;
using Novell.Directory.Ldap.Controls;

using Xamarin.Forms;

using branoza;
using branoza.Models;
using Branoza.Services;
using AdUserDetails;
using Configuration;
using UserDirectory;
using System.Collections;

namespace ActiveDirectoryClient
{
    /// <summary>
    /// Holds no instance state: every member is static and works on App.Connection, so calls from
    /// different screens share one connection and its settings.
    /// </summary>
    internal class DirectoryService
    {
        /// <summary>
        /// Fetches one window of users with the virtual list view control: the server sorts all
        /// matches, jumps to position VirtualListViewOffset and returns that entry plus up to a
        /// page size of following ones. The response carries these users and the list size the
        /// server reported, which can be passed back as TotalCount on the next request.
        /// </summary>
        public static UserModelResponse SearchUsersPaged(string wildcard, int VirtualListViewOffset, int TotalCount, int currentViewOffset)
        {

            // A bare "*" picks the all-users paged filter with an empty argument. Any other text
            // is escaped and placed into the user search format, so parentheses or backslashes
            // typed by the user cannot change the filter's structure.
            if (wildcard == "*")
            {
                wildcard = string.Format(AppResources.LdapServiceAllUsersPaged, "");
            }
            else
            {
                wildcard = string.Format(AppResources.LdapServiceUserSearch, EscapeFilterValue(wildcard));
            }

            UserModelResponse response = new UserModelResponse();

            // The connection's constraints are cloned so that the paging and sort controls set
            // below belong to this search only and are not left on App.Connection for later
            // searches.
            LdapSearchConstraints cons = (LdapSearchConstraints)App.Connection.SearchConstraints.Clone();
            // Page size starts at 99 and is lowered to App.MaxPageSize when that is set and
            // smaller: MaxPageSize 50 gives 50, while 0 or 200 keep 99.
            int Userpagesize = 99;
            if (App.MaxPageSize != 0 && App.MaxPageSize < Userpagesize)
            {
                Userpagesize = App.MaxPageSize;
            }

            List<UserModel> users = new List<UserModel>();
            string[] attributes = { AppConfig.GetText63(),
                                    AppConfig.GetText15(),
                                    AppConfig.GetText08(),
                                    AppConfig.GetText06(),
                                    AppConfig.GetText05(),
                                    AppConfig.GetText26(),
                                    AppConfig.GetText34(),
                                    AppConfig.GetText60(),
                                    AppConfig.GetText73()
            };

            // A before count of 0 and an after count of Userpagesize ask for the target entry and
            // the entries after it, none before. A virtual list view request needs a server-side
            // sort, so the sort control on LdapAttributes.NAME is sent with it; its critical flag
            // makes the server fail the search rather than return unsorted results.
            cons.SetControls(new LdapControl[] {
                new LdapVirtualListControl(VirtualListViewOffset, 0, Userpagesize, TotalCount),
                new LdapSortControl(new LdapSortKey[] { new LdapSortKey(LdapAttributes.NAME) }, true)
            });

            // Referrals are not followed, so entries held by other servers are not fetched.
            cons.ReferralFollowing = false;

            // Searches the whole subtree under BaseSchema with the cloned constraints. The cast to
            // LdapSearchResults gives access to ResponseControls, which is read only after the
            // loop, once every entry and the server's final response have been consumed.
            var results = (LdapSearchResults)App.Connection.Search(
                App.LoginViewModel.BaseSchema,
                LdapConnection.SCOPE_SUB,
                wildcard,
                attributes,
                false,
                cons                  // constraints
            );


            while (results.HasMore())
            {
                UserModel userModel = new UserModel();
                LdapEntry nextEntry = null;
                try
                {
                    nextEntry = results.Next();
                }
                catch (LdapException e)
                {
                    // A referral or a failing entry surfaces from Next() as an LdapException,
                    // since referral exceptions derive from it. It is written to the console and
                    // the entry is skipped, so the page may hold fewer users than the server
                    // counted.
                    Console.WriteLine("Error: " + e.LdapErrorMessage);
                    continue;
                }

                // Each field goes through DirectoryHelper.GetAttributeString. The enabled state
                // comes from the attribute stored as UserAccountControl, turned into a bit string
                // by ToBinaryString and tested with HasFlagAtOffset2; the locked state comes from
                // the GetText60 attribute tested with IsMatchValue.
                var attributeSet = nextEntry.GetAttributeSet();
                userModel.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                userModel.Email = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText05());
                userModel.Title = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText08());
                userModel.SamAccountName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());
                userModel.DistinguishedName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText26());
                var UserAccountControl = DirectoryHelper.ToBinaryString(DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText34()));
                bool lockedAccount = DirectoryHelper.IsMatchValue(DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText60()));
                bool enabledAccount = DirectoryHelper.HasFlagAtOffset2(UserAccountControl);
                userModel.AccountIsLockedUnlocked = ImageSource.FromFile(lockedAccount ? AppConfig.GetText44() : null);
                userModel.AccountIsEnabledDisabled = ImageSource.FromFile(enabledAccount ? AppConfig.GetText42() : AppConfig.GetText43());
                userModel.CanonicalName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText73());
                // CanonicalName is read raw and then replaced by the result of
                // RemoveLastPathSegment. Only the paged search fills this field; SearchUsers never
                // requests or sets it.
                userModel.CanonicalName = DirectoryHelper.RemoveLastPathSegment(userModel.CanonicalName);
                users.Add(userModel);
            }

            // The server reports the real list size in its virtual list view response control,
            // not in the sort response that may come before it. If no such control comes back,
            // TotalCount keeps the value the caller passed in, so paging continues with the old
            // estimate.
            var control = results.ResponseControls?.Where(rc => rc.Id == LdapAttributes.VLV_RESPONSE_OID).FirstOrDefault();
            if (control != null)
            {
                // The control's raw value is decoded into LdapVirtualListResponse, whose
                // ContentCount is the server's size for the whole sorted list, not for this page.
                LdapVirtualListResponse listResponse = new LdapVirtualListResponse(control.Id, control.Critical, control.GetValue());
                TotalCount = listResponse.ContentCount;
            }

            // Users holds at most what the server returned for this window, in the server's sort
            // order, minus any entries skipped on errors.
            response.TotalCount = TotalCount;
            response.Users = users;

            return response;
        }


        /// <summary>
        /// Retorna os usuarios pela busca
        /// </summary>
        /// <returns></returns>
        public static List<UserModel> SearchUsers(string wildcard)
        {
            // Unlike SearchUsersPaged, this returns every match in one pass. The "*" case uses the
            // non-paged all-users filter, and other text is escaped into the same user search
            // format.
            if (wildcard == "*")
            {
                wildcard = string.Format(AppResources.LdapServiceAllUsers, "");
            }
            else
            {
                wildcard = string.Format(AppResources.LdapServiceUserSearch, EscapeFilterValue(wildcard));
            }

            List<UserModel> users = new List<UserModel>();
            string[] attributes = { AppConfig.GetText63(),
                                    AppConfig.GetText15(),
                                    AppConfig.GetText08(),
                                    AppConfig.GetText06(),
                                    AppConfig.GetText05(),
                                    AppConfig.GetText26(),
                                    AppConfig.GetText34(),
                                    AppConfig.GetText60()
            };

            // The search base here is App.DefaultOUSet, not BaseSchema as in the other searches.
            // Fresh constraints carry no paging or sort controls, so entries arrive in server
            // order and the list holds whatever the server sends back.
            ILdapSearchResults results = App.Connection.Search(
                App.DefaultOUSet,         // container to search
                LdapConnection.SCOPE_SUB, // scope
                wildcard,                 // search filter
                attributes,               // attributes to return
                false,                    // return attrs and values
                new LdapSearchConstraints() { ReferralFollowing = false }                  // constraints
            );


            while (results.HasMore())
            {
                UserModel userModel = new UserModel();
                LdapEntry nextEntry = null;
                try
                {
                    nextEntry = results.Next();
                }
                catch (LdapException e)
                {
                    // Failed entries are left out, so the list can be shorter than the number of
                    // matches.
                    Console.WriteLine("Error: " + e.LdapErrorMessage);
                    // Exception is thrown, go for next entry
                    continue;
                }

                var attributeSet = nextEntry.GetAttributeSet();
                userModel.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                userModel.Email = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText05());
                userModel.Title = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText08());
                userModel.SamAccountName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());
                userModel.DistinguishedName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText26());
                var UserAccountControl = DirectoryHelper.ToBinaryString(DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText34()));
                bool lockedAccount = DirectoryHelper.IsMatchValue(DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText60()));
                bool enabledAccount = DirectoryHelper.HasFlagAtOffset2(UserAccountControl);
                userModel.AccountIsLockedUnlocked = ImageSource.FromFile(lockedAccount ? AppConfig.GetText44() : null);
                userModel.AccountIsEnabledDisabled = ImageSource.FromFile(enabledAccount ? AppConfig.GetText42() : AppConfig.GetText43());
                users.Add(userModel);
            }

            // A plain list is returned with no total count, since nothing here is paged.
            return users;
        }

        /// <summary>
        /// Looks up one user by name and returns a fully filled UserDetailModel, or null when no
        /// entry could be read. It runs two searches: the user search, whose first readable entry
        /// is mapped and converted, and a base-scope search at BaseSchema that supplies MaxPwdAge
        /// in days.
        /// </summary>
        public static UserDetailModel GetUserDetails(string username)
        {
            username = string.Format(AppResources.LdapServiceUserName, EscapeFilterValue(username));

            // Stays null until an entry is mapped. A search with no matches, or one whose entries
            // all fail to read, leaves it null, and the method returns null before the second
            // search.
            UserDetailModel details = null;

            // Attributes not requested in this list are absent from the returned entry, so every
            // name read back below must also appear here or its field ends up null.
            List<string> attributes = new List<string>();
            attributes.Add(AppConfig.GetText01());
            attributes.Add(AppConfig.GetText02());
            attributes.Add(AppConfig.GetText03());
            attributes.Add(AppConfig.GetText04());
            attributes.Add(AppConfig.GetText05());
            attributes.Add(AppConfig.GetText07());
            attributes.Add(AppConfig.GetText06());
            attributes.Add(AppConfig.GetText08());
            attributes.Add(AppConfig.GetText10());
            attributes.Add(AppConfig.GetText11());
            attributes.Add(AppConfig.GetText12());
            attributes.Add(AppConfig.GetText13());
            attributes.Add(AppConfig.GetText14());
            attributes.Add(AppConfig.GetText15());
            attributes.Add(AppConfig.GetText16());
            attributes.Add(AppConfig.GetText17());
            attributes.Add(AppConfig.GetText20());
            attributes.Add(AppConfig.GetText21());
            attributes.Add(AppConfig.GetText22());
            attributes.Add(AppConfig.GetText23());
            attributes.Add(AppConfig.GetText24());
            attributes.Add(AppConfig.GetText25());
            attributes.Add(AppConfig.GetText26());
            attributes.Add(AppConfig.GetText29());
            attributes.Add(AppConfig.GetText30());
            attributes.Add(AppConfig.GetText31());
            attributes.Add(AppConfig.GetText32());
            attributes.Add(AppConfig.GetText33());
            attributes.Add(AppConfig.GetText34());
            attributes.Add(AppConfig.GetText19());
            attributes.Add(AppConfig.GetText27());
            attributes.Add(AppConfig.GetText60());
            attributes.Add(AppConfig.GetText61());
            attributes.Add(AppConfig.GetText70());
            attributes.Add(AppConfig.GetText73());
            attributes.Add(AppConfig.GetText63());
            attributes.Add(AppConfig.GetText18());
            attributes.Add(AppConfig.GetText09());
            attributes.Add(AppResources.ATTRIBUTES_USERS_ACCYEXP);

            ILdapSearchResults results = App.Connection.Search(
                App.LoginViewModel.BaseSchema,    // container to search
                LdapConnection.SCOPE_SUB,            // scope
                 username,                              // search filter
                attributes.ToArray(),                            // attributes to return
                false,                            // return attrs and values
                new LdapSearchConstraints() { ReferralFollowing = false }                          // constraints
            );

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

                var attributeSet = nextEntry.GetAttributeSet();
                // A new model is created per entry, but the break at the end of the loop body
                // means only the first entry that reads without an LdapException is used; later
                // matches are ignored.
                details = new UserDetailModel();

                // GetAttributeStringOrNull yields null for an absent or unreadable attribute, so
                // any of these fields can be null, and the conversions further down receive that
                // null.
                details.FirstName = GetAttributeStringOrNull(attributeSet, AppConfig.GetText01());
                details.LastName = GetAttributeStringOrNull(attributeSet, AppConfig.GetText02());
                details.DisplayName = GetAttributeStringOrNull(attributeSet, AppConfig.GetText03());
                details.CN = GetAttributeStringOrNull(attributeSet, AppConfig.GetText04());
                details.Name = GetAttributeStringOrNull(attributeSet, AppConfig.GetText63());
                details.Email = GetAttributeStringOrNull(attributeSet, AppConfig.GetText05());
                details.Phone = GetAttributeStringOrNull(attributeSet, AppConfig.GetText07());
                details.Mobile = GetAttributeStringOrNull(attributeSet, AppConfig.GetText06());
                details.Title = GetAttributeStringOrNull(attributeSet, AppConfig.GetText08());
                details.Department = GetAttributeStringOrNull(attributeSet, AppConfig.GetText09());
                details.Manager = GetAttributeStringOrNull(attributeSet, AppConfig.GetText10());
                details.Company = GetAttributeStringOrNull(attributeSet, AppConfig.GetText11());
                details.DirectReports = GetAttributeStringOrNull(attributeSet, AppConfig.GetText12());
                details.WhenCreated = GetAttributeStringOrNull(attributeSet, AppConfig.GetText13());
                details.WhenChanged = GetAttributeStringOrNull(attributeSet, AppConfig.GetText14());
                details.NTLogonName = GetAttributeStringOrNull(attributeSet, AppConfig.GetText15());
                details.UserLogonName = GetAttributeStringOrNull(attributeSet, AppConfig.GetText16());
                details.Initials = GetAttributeStringOrNull(attributeSet, AppConfig.GetText17());
                details.Street = GetAttributeStringOrNull(attributeSet, AppConfig.GetText20());
                details.POBox = GetAttributeStringOrNull(attributeSet, AppConfig.GetText21());
                details.City = GetAttributeStringOrNull(attributeSet, AppConfig.GetText22());
                details.State = GetAttributeStringOrNull(attributeSet, AppConfig.GetText23());
                details.Country = GetAttributeStringOrNull(attributeSet, AppConfig.GetText24());
                details.Zip = GetAttributeStringOrNull(attributeSet, AppConfig.GetText25());
                details.DistinguishedName = GetAttributeStringOrNull(attributeSet, AppConfig.GetText26());
                details.PasswordLastSet = GetAttributeStringOrNull(attributeSet, AppConfig.GetText29());
                // This is a placeholder; the real value is computed from the domain query after
                // the loop.
                details.MaxPwdAge = 0;
                details.AccountExpires = GetAttributeStringOrNull(attributeSet, AppConfig.GetText30());
                details.MemberOf = GetAttributeStringOrNull(attributeSet, AppConfig.GetText31());
                details.LastLogOff = GetAttributeStringOrNull(attributeSet, AppConfig.GetText32());
                details.LastLogOn = GetAttributeStringOrNull(attributeSet, AppConfig.GetText33());
                details.UserAccountControl = GetAttributeStringOrNull(attributeSet, AppConfig.GetText34());
                details.Office = GetAttributeStringOrNull(attributeSet, AppConfig.GetText19());

                // The raw AccountExpires value is saved before the next line overwrites it with a
                // formatted date, because IsAccountNeverExpires and AccountExpiresTicks below need
                // the original value.
                var DateToParse = details.AccountExpires;
                // Tick-based attributes go through TicksToDateString or TicksToDateTimeString, and
                // the two timestamp attributes go through ParseDateString. From here on these
                // fields hold display text, not the raw directory values.
                details.AccountExpires = DirectoryHelper.TicksToDateString(details.AccountExpires);
                details.PasswordLastSet = DirectoryHelper.TicksToDateTimeString(details.PasswordLastSet);
                details.LastLogOn = DirectoryHelper.TicksToDateTimeString(details.LastLogOn);
                details.LastLogOff = DirectoryHelper.TicksToDateTimeString(details.LastLogOff);
                details.WhenCreated = DirectoryHelper.ParseDateString(details.WhenCreated);
                details.WhenChanged = DirectoryHelper.ParseDateString(details.WhenChanged);

                // The SID attribute is read as raw bytes, since BytesToSid works on the binary
                // value; a missing attribute gives null.
                var tempSID = GetAttributeBytesOrNull(attributeSet, AppConfig.GetText27());

                // UserAccountControl is still the raw numeric string at this point, and it is
                // turned into the binary flag string that is tested further down; a missing value
                // gives an empty string.
                details.UserAccountControlBinary = DirectoryHelper.ToBinaryString(details.UserAccountControl);
                details.SID = DirectoryHelper.BytesToSid(tempSID);
                details.UserLock = GetAttributeStringOrNull(attributeSet, AppConfig.GetText60());
                details.UserMustChangePasswordNextLogon = GetAttributeStringOrNull(attributeSet, AppConfig.GetText61());
                details.IsAccountNeverExpires = DirectoryHelper.IsMatchingKey(DateToParse);
                details.AccountExpiresTicks = DateToParse;
                details.CanonicalName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText73());
                // The photo attribute is read as bytes. When BytesToImageSource gives null, the
                // check below substitutes the large person image from AppResources.
                var imageBytes = DirectoryHelper.GetAttributeBytes(attributeSet, AppConfig.GetText70());
                details.Image = DirectoryHelper.BytesToImageSource(imageBytes);
                if (details.Image == null)
                {
                    details.Image = ImageSource.FromFile(AppResources.IMG_PERSON_LARGE);
                }

                // These are the same two account tests the list searches use, here applied to the
                // stored UserLock and UserAccountControlBinary values.
                bool lockedAccount = DirectoryHelper.IsMatchValue(details.UserLock);
                bool enabledAccount = DirectoryHelper.HasFlagAtOffset2(details.UserAccountControlBinary);
                details.AccountIsLockedUnlocked = ImageSource.FromFile(lockedAccount ? AppConfig.GetText44() : null);
                details.AccountIsEnabledDisabled = ImageSource.FromFile(enabledAccount ? AppConfig.GetText42() : AppConfig.GetText43());

                details.Description = GetAttributeStringOrNull(attributeSet, AppConfig.GetText18());
                // Ends the loop after the first mapped entry; the remaining search results are not
                // read.
                break;
            }

            // No matching user: nothing to add the password age to.
            if (details == null) return null;

            //calcular o password expires.

            string DomainQuery = AppResources.ATTRIBUTES_DEFAULT_DOMAIN_QUERY;
            // SCOPE_BASE reads only the BaseSchema entry itself, and only LdapAttributes.MAXPWDAGE
            // is requested from it.
            var DomainQueryResults = App.Connection.Search(
                 App.LoginViewModel.BaseSchema,    // container to search
                 LdapConnection.SCOPE_BASE,            // scope
                 DomainQuery,                              // search filter
                 new List<string>() { LdapAttributes.MAXPWDAGE }.ToArray(),                            // attributes to return
                 false,                             // return attrs and values
                 new LdapSearchConstraints() { ReferralFollowing = false }                         // constraints
             );

            // The first result is taken with Next() directly, and nothing in this part catches
            // exceptions, so any failure of this query reaches the caller even though the user was
            // found.
            var AttributeElements = DomainQueryResults.Next().GetAttribute(LdapAttributes.MAXPWDAGE);
            // The attribute holds a negative time span in 100-nanosecond units, and 864000000000
            // is one day in those units (86,400 seconds times 10,000,000). Dividing by the
            // negative value gives a positive day count: -36288000000000 becomes 42. The cast to
            // int drops any fraction, so 42.9 days becomes 42.
            details.MaxPwdAge = (int)(double.Parse(AttributeElements.StringValue) / -864000000000);

            return details;
        }


        /// <summary>
        /// Returns every attribute of the matching user as key/value text for display, sorted by
        /// name. Three attributes are dropped and several known ones are converted to readable
        /// text; all others show their raw string value.
        /// </summary>
        public static List<AttributesModel> GetUserAttributes(string username)
        {
            username = string.Format(AppResources.LdapServiceUserName, EscapeFilterValue(username));
            List<AttributesModel> Results = new List<AttributesModel>();
            // The excluded names are the attribute mapped to Image in GetUserDetails and the two
            // multi-valued attributes that GetDirectReports and GetUserGroups read on their own.
            List<string> AttributesToAvoid = new List<string>();

            AttributesToAvoid.Add(AppConfig.GetText70());
            AttributesToAvoid.Add(AppConfig.GetText12());
            AttributesToAvoid.Add(AppConfig.GetText31());

            // A null attribute list asks the server for all user attributes of the entry.
            ILdapSearchResults results = App.Connection.Search(
                 App.LoginViewModel.BaseSchema,    // container to search
                 LdapConnection.SCOPE_SUB,            // scope
                 username,                              // search filter
                 null,                            // attributes to return
                 false,                            // return attrs and values
                 new LdapSearchConstraints() { ReferralFollowing = false }
             );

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

                var aset = nextEntry.GetAttributeSet();

                // Keys in the attribute set are attribute names, and List.Contains compares them
                // case-sensitively, so a name is dropped only when its case matches the configured
                // one. ToList takes a copy before the loop starts.
                foreach (KeyValuePair<string, LdapAttribute> attributeKeyValuePair in aset.Where(a => !AttributesToAvoid.Contains(a.Key)).ToList())
                {
                    var attribute = attributeKeyValuePair.Value;
                    var name = attribute.Name;
                    // StringValue gives one string per attribute, so a multi-valued attribute
                    // shows only its first value here.
                    var value = attribute.StringValue;

                   
                    // Known names are compared in turn, and at most one conversion applies. Names
                    // that match none keep the StringValue text.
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
                        // The SID is binary, so it is converted from ByteValue rather than from
                        // the string read above.
                        value = DirectoryHelper.BytesToSid(attribute.ByteValue);
                    }
                    else if (name == AppConfig.GetText28())
                    {
                        // When the raw bytes are null or empty, the StringValue text read above is
                        // kept.
                        byte[] objectGUID = attribute.ByteValue;

                        if (objectGUID != null && objectGUID.Length > 0)
                        {
                            // new Guid(byte[]) needs exactly 16 bytes and reads the first three
                            // groups in little-endian order, the layout Windows stores GUIDs in,
                            // so ToString gives the usual form. Any other length throws
                            // ArgumentException, which is not caught in this method.
                            Guid objGUID = new Guid(objectGUID);
                            value = objGUID.ToString();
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

                    AttributesModel am = new AttributesModel();
                    am.Key = name;
                    am.Value = value;
                    Results.Add(am);  
                }
            }

            // OrderBy uses the default string comparer, which is culture-sensitive rather than
            // ordinal.
            Results = Results.OrderBy(a => a.Key).ToList();
            return Results;
        }


        /// <summary>
        /// Collects every attribute of every entry directly below BaseSchema into one flat,
        /// unsorted list; the same key appears once for each entry that has it.
        /// </summary>
        public static List<AttributesModel> GetAllAttributes(string username)
        {
            username = AppResources.LdapServiceAnyObject;
            List<AttributesModel> Results = new List<AttributesModel>();

            // SCOPE_ONE covers only the immediate children of BaseSchema, not BaseSchema itself or
            // any deeper level. The null attribute list returns all user attributes.
            ILdapSearchResults results = App.Connection.Search(
                 App.LoginViewModel.BaseSchema,    // container to search
                 LdapConnection.SCOPE_ONE,            // scope
                 username,                              // search filter
                 null,                            // attributes to return
                 false,                            // return attrs and values
                 new LdapSearchConstraints() { ReferralFollowing = false }
             );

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

                // The attribute set is walked with the non-generic enumerator, so each item is
                // cast back to KeyValuePair<string, LdapAttribute>. Only StringValue is kept, with
                // none of the date, SID or GUID conversions that GetUserAttributes applies.
                IEnumerator attributeEnumerator = nextEntry.GetAttributeSet().GetEnumerator();
                while (attributeEnumerator.MoveNext())
                {
                    var attribute = ((KeyValuePair<string, LdapAttribute>)attributeEnumerator.Current).Value;
                    AttributesModel am = new AttributesModel();
                    am.Key = attribute.Name;
                    am.Value = attribute.StringValue;
                    Results.Add(am);
                }
            }

            return Results;
        }

        /// <summary>
        /// Faz o Get do LDAP
        /// </summary>
        /// <param name="a"></param>
        /// <param name="cn"></param>
        /// <returns></returns>
        public static string GetAttributeStringOrNull(LdapAttributeSet a, string cn)
        {
            // Any exception from the lookup or from reading StringValue is swallowed and turns
            // into null, so callers cannot tell an absent attribute from a failed read.
            try
            {
                return a.GetAttribute(cn).StringValue;
            }
            catch (System.Exception error)
            {
            }
            return null;
        }


        /// <summary>
        /// Byte counterpart of GetAttributeStringOrNull: returns ByteValue, or null when the lookup
        /// or the read throws.
        /// </summary>
        public static byte[] GetAttributeBytesOrNull(LdapAttributeSet a, string cn)
        {
            try
            {
                return a.GetAttribute(cn).ByteValue;
            }
            catch (System.Exception error)
            {
            }
            return null;
        }

        /// <summary>
        /// Applies one modification of the given type, one of the LdapModification constants such
        /// as REPLACE, with a single string value to the entry at distinguishedName. Any exception
        /// becomes false with nothing logged or shown, unlike Move, CreateUser and UpdateUser,
        /// which show an alert.
        /// </summary>
        public static bool ModifyStringAttribute(string cn, string newValue, int modificationType, string distinguishedName)
        {
            bool retValue = false;

            try
            {
                LdapAttribute attribute = new LdapAttribute(cn, newValue);
                LdapModification modification = new LdapModification(modificationType, attribute);
                App.Connection.Modify(distinguishedName, modification);
                retValue = true;
            }
            catch (System.Exception error)
            {
            }

            return retValue;
        }

        /// <summary>
        /// Same as ModifyStringAttribute, except that the attribute carries a byte array, as binary
        /// attributes need.
        /// </summary>
        public static bool ModifyBinaryAttribute(string cn, byte[] newValue, int modificationType, string distinguishedName)
        {
            bool retValue = false;

            try
            {
                LdapAttribute attribute = new LdapAttribute(cn, newValue);
                LdapModification modification = new LdapModification(modificationType, attribute);
                App.Connection.Modify(distinguishedName, modification);
                retValue = true;
            }
            catch (System.Exception error)
            {
            }

            return retValue;
        }

        /// <summary>
        /// Deletes the entry at distinguishedName and reports success as a bool; every exception
        /// becomes false. An LDAP delete removes a single entry, so the server refuses it for an
        /// entry that still has children, and that also ends as false.
        /// </summary>
        public static bool Delete(string distinguishedName)
        {
            bool retValue = false;

            try
            {
                App.Connection.Delete(distinguishedName);
                retValue = true;
            }
            catch (System.Exception error)
            {
            }

            return retValue;
        }

        /// <summary>
        /// Returns one DirectReportsModel per value of the GetText12 attribute of each matching
        /// user, named by ExtractFirstRdnValue on that value. A user without the attribute adds
        /// nothing, and when several users match, their lists are joined.
        /// </summary>
        public static List<DirectReportsModel> GetDirectReports(string manager)
        {
            manager = string.Format(AppResources.LdapServiceUserName, EscapeFilterValue(manager));

            List<DirectReportsModel> response = new List<DirectReportsModel>();

            List<string> attributes = new List<string>();
            // Only this one attribute is requested, so the server returns nothing else for the
            // entry.
            attributes.Add(AppConfig.GetText12());

            ILdapSearchResults results = App.Connection.Search(
                 App.LoginViewModel.BaseSchema,    // container to search
                 LdapConnection.SCOPE_SUB,            // scope
                 manager,                              // search filter
                 attributes.ToArray(),                            // attributes to return
                 false,                            // return attrs and values
                 new LdapSearchConstraints() { ReferralFollowing = false }                          // constraints
             );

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

                var attributeSet = nextEntry.GetAttributeSet();

                var tempDirectReports = GetAttributeValues(attributeSet, AppConfig.GetText12());

                // GetAttributeValues gives null when the attribute is missing, so this check also
                // covers users with no reports.
                if (tempDirectReports != null && tempDirectReports.Length > 0)
                {
                    for (int i = 0; i < tempDirectReports.Length; i++)
                    {
                        DirectReportsModel directReport = new DirectReportsModel();
                        string location = tempDirectReports[i];
                        directReport.Name = DirectoryHelper.ExtractFirstRdnValue(location);
                        response.Add(directReport);
                    }
                }                
            }

            return response;
        }


        /// <summary>
        /// Returns the raw LdapEntry objects for the LdapServiceUserName filter with the given
        /// attributes. The filter text is inserted as given, without EscapeFilterValue, so
        /// parentheses, backslashes or asterisks in it act as filter syntax; text meant as a
        /// literal value has to be escaped before the call.
        /// </summary>
        public static List<LdapEntry> SearchEntries(string filter, string[] attributes)
        {
            filter = string.Format(AppResources.LdapServiceUserName, filter);

            List<LdapEntry> response = new List<LdapEntry>();

            ILdapSearchResults results = App.Connection.Search(
                 App.LoginViewModel.BaseSchema,    // container to search
                 LdapConnection.SCOPE_SUB,            // scope
                 filter,                              // search filter
                 attributes,                            // attributes to return
                 false,                            // return attrs and values
                 new LdapSearchConstraints() { ReferralFollowing = false }                          // constraints
             );

            while (results.HasMore())
            {
                LdapEntry nextEntry = null;
                try
                {
                    // Add sits inside the try, so an entry whose Next() throws is neither added
                    // nor able to stop the loop.
                    nextEntry = results.Next();
                    response.Add(nextEntry);
                }
                catch (LdapException e)
                {
                    Console.WriteLine("Error: " + e.LdapErrorMessage);
                    // Exception is thrown, go for next entry
                    continue;
                }               

            }

            return response;
        }


        /// <summary>
        /// Returns every value of the attribute as strings through StringValueArray, or null when
        /// the lookup or the read throws. Callers check for null before reading the array.
        /// </summary>
        public static string[] GetAttributeValues(LdapAttributeSet a, string cn)
        {
            try
            {
                return a.GetAttribute(cn).StringValueArray;
            }
            catch (System.Exception error)
            {
            }
            return null;
        }

        public static List<GroupsModel> GetUserGroups(string distinguishedName)
        {
            // The argument is escaped and placed into the same LdapServiceUserName filter as the
            // other per-user lookups. Each value of the GetText31 attribute becomes a GroupsModel
            // that keeps the full value as DistinguishedName and its first RDN value as Name.
            distinguishedName = string.Format(AppResources.LdapServiceUserName, EscapeFilterValue(distinguishedName));

            List<GroupsModel> response = new List<GroupsModel>();

            List<string> attributes = new List<string>();
            attributes.Add(AppConfig.GetText31());

            ILdapSearchResults results = App.Connection.Search(
                 App.LoginViewModel.BaseSchema,    // container to search
                 LdapConnection.SCOPE_SUB,            // scope
                 distinguishedName,                              // search filter
                 attributes.ToArray(),                            // attributes to return
                 false,                            // return attrs and values
                 new LdapSearchConstraints() { ReferralFollowing = false }                          // constraints
             );

            while (results.HasMore())
            {
                LdapEntry nextEntry = null;
                try
                {
                    // Unlike the other loops, this one skips a failing entry without writing a
                    // console message.
                    nextEntry = results.Next();
                }
                catch (LdapException)
                {
                    // Exception is thrown, go for next entry
                    continue;
                }

                var attributeSet = nextEntry.GetAttributeSet();

                var memberGroups = GetAttributeValues(attributeSet, AppConfig.GetText31());

                if (memberGroups != null && memberGroups.Length > 0)
                {
                    for (int i = 0; i < memberGroups.Length; i++)
                    {
                        GroupsModel group = new GroupsModel();
                        string location = memberGroups[i];
                        group.Name = DirectoryHelper.ExtractFirstRdnValue(location);
                        group.DistinguishedName = location;
                        response.Add(group);
                    }
                }

            }

            return response;
        }

        /// <summary>
        /// Retorna todos os grupos caso wildcard == "*"
        /// </summary>
        /// <returns></returns>
        public static List<GroupsModel> GetGroups(string wildcard)
        {
            // For "*", the group format gets an empty argument; any other text is escaped into the
            // same format. EscapeFilterValue leaves "*" alone, so asterisks typed inside longer
            // text still act as wildcards.
            if (wildcard == "*")
            {
                wildcard = string.Format(AppResources.LdapServiceGroupName, "");
            }
            else
            {
                wildcard = string.Format(AppResources.LdapServiceGroupName, EscapeFilterValue(wildcard));
            }

            List<GroupsModel> response = new List<GroupsModel>();
            // The multi-valued GetText62 attribute is read with GetAttributeValues, so all of its
            // values are kept, not only the first.
            string[] attributes = {
                AppConfig.GetText63(),
                AppConfig.GetText26(),
                AppConfig.GetText62()
            };

            ILdapSearchResults results = App.Connection.Search(
                App.LoginViewModel.BaseSchema,    // container to search
                LdapConnection.SCOPE_SUB,            // scope
                 wildcard,                              // search filter
                attributes,                            // attributes to return
                false,                            // return attrs and values
                new LdapSearchConstraints() { ReferralFollowing = false }                          // constraints
            );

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

                var attributeSet = nextEntry.GetAttributeSet();

                var tempName = GetAttributeStringOrNull(attributeSet, AppConfig.GetText63());
                var tempDN = GetAttributeStringOrNull(attributeSet, AppConfig.GetText26());
                var tempMember = GetAttributeValues(attributeSet, AppConfig.GetText62());

                GroupsModel groupmodel = new GroupsModel();
                groupmodel.Name = tempName;
                groupmodel.DistinguishedName = tempDN;

                // Member is assigned only when at least one value came back; otherwise it keeps
                // whatever value GroupsModel starts with.
                if (tempMember != null && tempMember.Length > 0)
                {
                    groupmodel.Member = tempMember.ToList();
                }

                response.Add(groupmodel);
            }

            return response;
        }


        /// <summary>
        /// Retorna todas as OU caso wildcard == "*"
        /// </summary>
        /// <returns></returns>
        public static List<MoveModel> GetMoveTargets(string wildcard)
        {
            // Follows the same pattern as GetGroups with the OU filter format. Each result keeps
            // only its name and distinguished name, in a MoveModel.
            if (wildcard == "*")
            {
                wildcard = string.Format(AppResources.LdapServiceOUName, "");
            }
            else
            {
                wildcard = string.Format(AppResources.LdapServiceOUName, EscapeFilterValue(wildcard));
            }

            List<MoveModel> response = new List<MoveModel>();
            string[] attributes = {
                AppConfig.GetText63(),
                AppConfig.GetText26(),                
            };

            ILdapSearchResults results = App.Connection.Search(
                App.LoginViewModel.BaseSchema,    // container to search
                LdapConnection.SCOPE_SUB,            // scope
                 wildcard,                              // search filter
                attributes,                            // attributes to return
                false,                            // return attrs and values
                new LdapSearchConstraints() { ReferralFollowing = false }                          // constraints
            );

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

                var attributeSet = nextEntry.GetAttributeSet();

                var tempName = GetAttributeStringOrNull(attributeSet, AppConfig.GetText63());
                var tempDN = GetAttributeStringOrNull(attributeSet, AppConfig.GetText26());               

                MoveModel groupmodel = new MoveModel();
                groupmodel.Name = tempName;
                groupmodel.DistinguishedName = tempDN;               

                response.Add(groupmodel);
            }

            return response;
        }


        /// <summary>
        /// Renames the entry at olddn to newRdn and places it under newParentdn through an LDAP
        /// modify DN request. deletOldRdn decides whether the old RDN value is removed from the
        /// entry's attributes or kept as an extra value.
        /// </summary>
        public static bool Move(string olddn, string newRdn, string newParentdn, bool deletOldRdn)
        {
            bool retValue = false;

            try
            {
                App.Connection.Rename(olddn, newRdn, newParentdn, deletOldRdn);
                retValue = true;
            }
            catch (LdapException e)
            {
                // DisplayAlert returns a Task that is not awaited, so the method returns false at
                // once while the alert is still on screen. Both catch blocks show the same title
                // and close button, differing only in the message.
                Application.Current.MainPage.DisplayAlert(AppResources.GENERIC_MODIFY_ERROR,
                   e.Message,
                   AppResources.GENERIC_CLOSE);
            }
            catch (System.Exception error)
            {
                Application.Current.MainPage.DisplayAlert(AppResources.GENERIC_MODIFY_ERROR,
                   error.Message,
                   AppResources.GENERIC_CLOSE);
            }

            return retValue;
        }


        /// <summary>
        /// Adds a new user entry built from the view model and returns true once the server accepts
        /// it; on any exception it shows an alert and returns false.
        /// </summary>
        public static bool CreateUser(AdUserViewModel model)
        {
            try
            {

                LdapAttributeSet attributeSet = new LdapAttributeSet();

                // The object class, first name, display name, account name and UPN are always
                // added to the set. Initials and last name are added only when they hold text, so
                // no empty value is sent for them.
                attributeSet.Add(new LdapAttribute(AppResources.ATTRIBUTES_OBJECTCLASS, AppResources.ATTRIBUTES_VULE_USER));
                attributeSet.Add(new LdapAttribute(AppConfig.GetText01(), model.FirstName));

                if (model.Initials != null && model.Initials != "")
                {
                    attributeSet.Add(new LdapAttribute(AppConfig.GetText17(), model.Initials));
                }

                if (model.LastName != null && model.LastName != "")
                {
                    attributeSet.Add(new LdapAttribute(AppConfig.GetText02(), model.LastName));
                }

                attributeSet.Add(new LdapAttribute(AppConfig.GetText03(), model.DisplayName));
                attributeSet.Add(new LdapAttribute(AppConfig.GetText15(), model.SamAccountName));                
                attributeSet.Add(new LdapAttribute(AppConfig.GetText16(), model.UPN));
                              
                // The DN is built by plain concatenation of the AppResources prefixes with
                // model.CN and model.OU, with no DN escaping. A comma or other DN special
                // character in CN therefore changes the DN's structure instead of becoming part of
                // the name.
                LdapEntry newEntry = new LdapEntry(AppResources.ATTRIBUTES_CNPARAM + model.CN + AppResources.ATTRIBUTES_OUPARAM + model.OU, attributeSet);
                App.Connection.Add(newEntry);
                return true;
            }
            catch (LdapException e)
            {
                Application.Current.MainPage.DisplayAlert(AppResources.GENERIC_MODIFY_ERROR,
                   e.Message,
                   AppResources.GENERIC_CLOSE);
            }
            catch (System.Exception error)
            {
                Application.Current.MainPage.DisplayAlert(AppResources.GENERIC_MODIFY_ERROR,
                   error.Message,
                   AppResources.GENERIC_CLOSE);
            }

            return false;
        }

        /// <summary>
        /// Sends all editable profile fields as one modify request on model.DistinguishedName and
        /// returns true when the server accepts it. LDAP applies all modifications in one request
        /// together or not at all, so one rejected field leaves every other field unchanged as
        /// well.
        /// </summary>
        public static bool UpdateUser(UserProfile model)
        {
            try
            {
                List<LdapModification> listModifications = new List<LdapModification>();

                // An empty string becomes REPLACE with no values, which in LDAP removes the
                // attribute and is accepted even when the attribute does not exist. Any other
                // value replaces all existing values with that single one. Every field below
                // follows this pattern.
                if (model.FirstName == "")
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText01())));
                }
                else
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText01(), model.FirstName)));
                }

                if (model.LastName == "")
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText02())));
                }
                else
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText02(), model.LastName)));
                }

                if (model.Initials == "")
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText17())));
                }
                else
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText17(), model.Initials)));
                }


                if (model.DisplayName == "")
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText03())));
                }
                else
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText03(), model.DisplayName)));
                }

                if (model.Description == "")
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText18())));
                }
                else
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText18(), model.Description)));
                }

                if (model.Email == "")
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText05())));
                }
                else
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText05(), model.Email)));
                }

                if (model.Mobile == "")
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText06())));
                }
                else
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText06(), model.Mobile)));
                }

                if (model.Phone == "")
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText07())));
                }
                else
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText07(), model.Phone)));
                }

                if (model.Title == "")
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText08())));
                }
                else
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText08(), model.Title)));
                }

                if (model.Department == "")
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText09())));
                }
                else
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText09(), model.Department)));
                }

                if (model.Company == "")
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText11())));
                }
                else
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText11(), model.Company)));
                }

                if (model.Office == "")
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText19())));
                }
                else
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText19(), model.Office)));
                }

                if (model.Street == "")
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText20())));
                }
                else
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText20(), model.Street)));
                }

                if (model.POBox == "")
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText21())));
                }
                else
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText21(), model.POBox)));
                }

                if (model.City == "")
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText22())));
                }
                else
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText22(), model.City)));
                }

                if (model.State == "")
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText23())));
                }
                else
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText23(), model.State)));
                }

                if (model.Country == "")
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText24())));
                }
                else
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText24(), model.Country)));
                }

                if (model.Zip == "")
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText25())));
                }
                else
                {
                    listModifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(AppConfig.GetText25(), model.Zip)));
                }

                // Every field is sent in this call, whether or not it changed.
                App.Connection.Modify(model.DistinguishedName, listModifications.ToArray());                
                return true;
            }
            catch (LdapException e)
            {
                Application.Current.MainPage.DisplayAlert(AppResources.GENERIC_MODIFY_ERROR,
                   e.Message,
                   AppResources.GENERIC_CLOSE);
            }
            catch (System.Exception error)
            {
                Application.Current.MainPage.DisplayAlert(AppResources.GENERIC_MODIFY_ERROR,
                   error.Message,
                   AppResources.GENERIC_CLOSE);
            }

            return false;
        }

        /// <summary>
        /// Escapes the characters that give structure to an LDAP search filter into the
        /// backslash-hex form that the string filter syntax defines. Null or empty input is
        /// returned unchanged.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // The backslash is replaced first, because replacing it later would also escape the
            // backslashes just added: a(b)\ becomes a\28b\29\5c. The asterisk is not escaped, so
            // it keeps working as a substring wildcard inside the format strings.
            return value.Replace("\\", "\\5c").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");
        }

    }
}
