/*
 * Produces Active Directory report rows by running LDAP searches through the shared
 * App.Connection, below the base DN in App.LoginViewModel.BaseSchema. Each returned entry becomes
 * a ReportListLockedModel added to a List<UserReportModel>. Every public report method stands
 * alone: it builds a filter (often from a date cutoff written as a FILETIME count or as
 * GeneralizedTime text), names the attributes to fetch, walks the results with HasMore and Next,
 * and copies attribute strings into display fields through DirectoryHelper. Stored times pass
 * through FormatFileTimeOrRaw or ParseLdapDateOrRaw, which hand back the raw text whenever
 * conversion fails. Three password reports first read maxPwdAge from the base entry to place their
 * cutoffs, and every method dereferences App.Connection and App.LoginViewModel, so both must be
 * set before any report runs.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using ImageCircle.Forms.Plugin.Abstractions;
using SegmentedControl.FormsPlugin.Abstractions;

using Acr.UserDialogs;
using System.Diagnostics;
using Novell.Directory.Ldap;
using ImageCircle.Forms.Plugin;
using branoza;
using branoza.Models.Reports;
using Branoza.Services;
using Configuration;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Plugin.StoreReview;

namespace AdReports
{
    /// <summary>
    /// Holds no fields and every method is static, drawing its connection and base DN from App, so
    /// reports can be called in any order and each one issues fresh searches of its own.
    /// </summary>
    class LdapReportQueries
    {
        /// <summary>
        /// Lists every object of class person. Each row carries the attribute named by
        /// AppConfig.GetText63() in rep_field1 and NameData, the mail value in rep_field2, and the
        /// attribute named by AppConfig.GetText15() in SAMAccountNameData; Name and SAMAccountName
        /// are not set here, unlike most reports below.
        /// </summary>
        public static List<UserReportModel> GetAllUserReports()
        {
            string filter = "(objectClass=person)";

            List<UserReportModel> Data = new List<UserReportModel>();
            // Only the attributes listed here come back with each entry, so
            // DirectoryHelper.GetAttributeString below can read nothing outside this list; a new
            // column needs its attribute added here as well.
            string[] attrs = { AppConfig.GetText63(), AppConfig.GetText15(), "mail" };

            // typesOnly is false so attribute values, not just their names, are returned, and
            // ReferralFollowing is false so referrals from the server are not chased to other
            // servers. ScopeSub covers the base entry and everything beneath it.
            ILdapSearchResults searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

            while (searchResults.HasMore())
            {
                // The try covers both Next and building the row: an LdapException on one entry is
                // written to the console and the loop carries on with HasMore, so that entry is
                // simply absent from the list. Exceptions of any other type are not caught and
                // leave the method.
                try
                {
                    LdapAttributeSet attributeSet = searchResults.Next().GetAttributeSet();

                    ReportListLockedModel newDTM = new ReportListLockedModel();
                    newDTM.rep_field1 = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                    // mail goes through FormatFileTimeOrRaw; an address such as a@b fails
                    // Int64.Parse, so the catch there returns the same text and rep_field2 shows
                    // the address unchanged.
                    newDTM.rep_field2 = FormatFileTimeOrRaw(DirectoryHelper.GetAttributeString(attributeSet, "mail"));
                    newDTM.NameData = newDTM.rep_field1;
                    newDTM.SAMAccountNameData = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());

                    Data.Add(newDTM);

                }
                catch (LdapException e)
                {
                    Console.WriteLine("Error: " + e.LdapErrorMessage);
                }
            }

            // An empty list comes back when nothing matches; the list is created up front, so the
            // method does not return null.
            return Data;
        }
        /// <summary>
        /// Lists entries whose lastLogonTimestamp is at or after local midnight thirty days ago,
        /// showing that timestamp as a date. The filter names no object class, so any entry type
        /// carrying the attribute can appear.
        /// </summary>
        public static List<UserReportModel> GetUsersActiveWithin30Days()
        {
            DateTime thirtyDaysDT = DateTime.Today.AddDays(-30);
            // ToFileTimeUtc turns the local midnight into a count of 100-nanosecond ticks since
            // 1601 UTC, the unit lastLogonTimestamp is stored in. One day is 864,000,000,000
            // ticks, so this cutoff sits 25,920,000,000,000 ticks below the count for today's
            // midnight.
            long thirtyDaysLong = thirtyDaysDT.ToFileTimeUtc();
            // The count is written into the filter as plain digits, and the bound is inclusive, so
            // an entry stamped exactly at the cutoff is listed.
            string filter = "(lastLogonTimestamp>=" +thirtyDaysLong.ToString()+ ")";


            List<UserReportModel> Data = new List<UserReportModel>();
            string[] attrs = { AppConfig.GetText63(), AppConfig.GetText15(), "lastLogonTimestamp" };

            ILdapSearchResults searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

            while (searchResults.HasMore())
            {
                LdapEntry nextEntry = null;
                // Here only Next sits inside the try: a failed entry is logged and skipped with
                // continue, while errors raised while building the row below are not caught. The
                // same shape repeats in most reports that follow.
                try
                {
                    nextEntry = searchResults.Next();
                }
                catch (LdapException e)
                {
                    Console.WriteLine("Error: " + e.LdapErrorMessage);
                    continue;
                }
                LdapAttributeSet attributeSet = nextEntry.GetAttributeSet();

                ReportListLockedModel newDTM = new ReportListLockedModel();
                newDTM.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                // SAMAccountName carries the formatted lastLogonTimestamp rather than an account
                // name; the account value named by AppConfig.GetText15() goes to
                // SAMAccountNameData instead. If the timestamp text is not numeric,
                // FormatFileTimeOrRaw returns it as it came from the helper.
                newDTM.SAMAccountName = FormatFileTimeOrRaw(DirectoryHelper.GetAttributeString(attributeSet, "lastLogonTimestamp"));
                newDTM.NameData = newDTM.Name;
                newDTM.SAMAccountNameData = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());
                Data.Add(newDTM);
            }

            return Data;
        }
        /// <summary>
        /// Lists person entries whose account is disabled, with Name and SAMAccountName copied into
        /// NameData and SAMAccountNameData.
        /// </summary>
        public static List<UserReportModel> GetUserReportsByName()
        {
            // The matching-rule OID 1.2.840.113556.1.4.803 is the bitwise-AND rule: an entry
            // matches when userAccountControl AND 2 is nonzero, bit 2 being the disabled-account
            // flag. A value of 514 (512 plus 2) matches; 512 alone does not.
            string filter = "(&(objectClass=person)(userAccountControl:1.2.840.113556.1.4.803:=2))";

            List<UserReportModel> Data = new List<UserReportModel>();
            string[] attrs = { AppConfig.GetText63(), AppConfig.GetText15() };

            ILdapSearchResults searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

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
                    continue;
                }
                LdapAttributeSet attributeSet = nextEntry.GetAttributeSet();

                ReportListLockedModel newDTM = new ReportListLockedModel();

                newDTM.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                newDTM.SAMAccountName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());
                newDTM.NameData = newDTM.Name;
                newDTM.SAMAccountNameData = newDTM.SAMAccountName;
                Data.Add(newDTM);


            }

            return Data;
        }
        /// <summary>
        /// Lists enabled person entries whose password, under the domain's maxPwdAge, runs out
        /// between today and seven days from today.
        /// </summary>
        public static List<UserReportModel> GetUsersWithPasswordExpiringThisWeek()
        {
            // The domain object is searched with ScopeBase, so it is found only if the base DN is
            // the domain head itself, whatever its password complexity setting.
            string filterDate = "(objectClass=domain)";
            string[] attrsDate = { "maxPwdAge" };
            ILdapSearchResults searchResultsDate = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeBase, filterDate, attrsDate, false, new LdapSearchConstraints { ReferralFollowing = false });
            // maxPwdAge is read as text and parsed; the domain stores it as a negative tick count.
            // Dividing by 600,000,000 (ticks per minute) and then by 1,440 gives days, and
            // Math.Abs drops the sign: -36,288,000,000,000 becomes -60,480 minutes, then -42 days,
            // then 42. Integer division discards any part day. No try guards this lookup, so a
            // missing entry or attribute ends the method with an exception.
            int maxPasswordAgeDays = (int)(Math.Abs(Int64.Parse(searchResultsDate.Next().GetAttribute("maxPwdAge").StringValue) / 600000000 / 1440));
            DateTime thirtyDaysDT = DateTime.Today.AddDays(-maxPasswordAgeDays);
            long thirtyDaysLong = thirtyDaysDT.ToFileTimeUtc();
            // The window bounds pwdLastSet between today minus maxPasswordAgeDays and seven days
            // after that. With 42 days it runs from 42 to 35 days ago: a password set 40 days ago
            // expires in 2 days and is listed, while one set 30 days ago expires in 12 and is not.
            DateTime thirtyDaysDT2 = DateTime.Today.AddDays(7-maxPasswordAgeDays);
            long thirtyDaysLong2 = thirtyDaysDT2.ToFileTimeUtc();   // use this for < comparasion

            // Both bounds are inclusive. The negated bitwise-AND clause leaves disabled accounts
            // out, using the same rule as the disabled-accounts report.
            string filter = "(&(objectClass=person)(!(userAccountControl:1.2.840.113556.1.4.803:=2))(pwdLastSet>=" + thirtyDaysLong.ToString()+ ")(pwdLastSet<=" + thirtyDaysLong2.ToString() + "))";



            List<UserReportModel> Data = new List<UserReportModel>();
            // Only the two identity attributes are fetched, because pwdLastSet is needed only by
            // the server-side filter.
            string[] attrs = { AppConfig.GetText63(), AppConfig.GetText15() };

            ILdapSearchResults searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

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
                    continue;
                }
                LdapAttributeSet attributeSet = nextEntry.GetAttributeSet();

                ReportListLockedModel newDTM = new ReportListLockedModel();
                newDTM.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                newDTM.SAMAccountName =  DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());
                newDTM.NameData = newDTM.Name;
                newDTM.SAMAccountNameData = newDTM.SAMAccountName;
                Data.Add(newDTM);


            }

            return Data;
        }
        /// <summary>
        /// Lists enabled person entries whose password is still within maxPwdAge, and shows for
        /// each the moment that password will expire.
        /// </summary>
        public static List<UserReportModel> GetUsersWithParsedLastLogon()
        {
            // Same maxPwdAge lookup as in the expiring-this-week report. It needs the same base
            // DN.
            string filterDate = "(objectClass=domain)";
            string[] attrsDate = { "maxPwdAge" };
            ILdapSearchResults searchResultsDate = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeBase, filterDate, attrsDate, false, new LdapSearchConstraints { ReferralFollowing = false });
            int maxPasswordAgeDays = (int)(Math.Abs(Int64.Parse(searchResultsDate.Next().GetAttribute("maxPwdAge").StringValue) / 600000000 / 1440));
            DateTime thirtyDaysDT = DateTime.Today.AddDays(-maxPasswordAgeDays);
            long thirtyDaysLong = thirtyDaysDT.ToFileTimeUtc();

            // Only a lower bound is used: with 42 days, anything set within the last 42 days
            // matches, including passwords set today. A pwdLastSet of 0 falls below the bound and
            // is excluded.
            string filter = "(&(objectClass=person)(!(userAccountControl:1.2.840.113556.1.4.803:=2))(pwdLastSet>=" + thirtyDaysLong.ToString() + "))";


            List<UserReportModel> Data = new List<UserReportModel>();
            // pwdLastSet is fetched here because the expiry shown on each row is computed from it.
            string[] attrs = { AppConfig.GetText63(), AppConfig.GetText15(), "pwdLastSet" };

            ILdapSearchResults searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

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
                    continue;
                }
                LdapAttributeSet attributeSet = nextEntry.GetAttributeSet();

                ReportListLockedModel newDTM = new ReportListLockedModel();
                newDTM.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                // Despite the variable name, this holds pwdLastSet, the tick count of the last
                // password change.
                string samAccoountName = DirectoryHelper.GetAttributeString(attributeSet, "pwdLastSet");
                try
                {
                    // FromFileTime turns pwdLastSet into local time, which is then moved forward
                    // maxPasswordAgeDays and converted to UTC before formatting. A password set 10
                    // days ago under a 42-day limit shows a moment 32 days from now, written in
                    // UTC in the current culture's format.
                    newDTM.SAMAccountName = DateTime.FromFileTime(Int64.Parse(samAccoountName)).AddDays(maxPasswordAgeDays).ToUniversalTime().ToString();
                }
                catch
                {
                    newDTM.SAMAccountName = samAccoountName;
                }
                newDTM.NameData = newDTM.Name;
                newDTM.SAMAccountNameData = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());
                Data.Add(newDTM);
            }

            return Data;
        }
        /// <summary>
        /// Lists enabled person entries whose pwdLastSet is at or before today's local midnight,
        /// showing the value as a date.
        /// </summary>
        public static List<UserReportModel> GetUsersWithLastLogonFiletime()
        {
            string filterDate = "(objectClass=domain)";
            string[] attrsDate = { "maxPwdAge" };
            ILdapSearchResults searchResultsDate = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeBase, filterDate, attrsDate, false, new LdapSearchConstraints { ReferralFollowing = false });
            int maxPasswordAgeDays = (int)(Math.Abs(Int64.Parse(searchResultsDate.Next().GetAttribute("maxPwdAge").StringValue) / 600000000 / 1440));

            DateTime todayDT = DateTime.Today;
            // This is midnight at the start of today, so passwords changed later today fall
            // outside the filter.
            long todayLong = todayDT.ToFileTimeUtc();   // use this for < comparasion

            // A pwdLastSet of 0 also satisfies the bound, so accounts that must change their
            // password appear here too. FormatFileTimeOrRaw turns 0 into the start of the FILETIME
            // scale, near the beginning of 1601 in local time.
            string filter = "(&(objectClass=person)(!(userAccountControl:1.2.840.113556.1.4.803:=2))(pwdLastSet<=" + todayLong.ToString() + "))";



            List<UserReportModel> Data = new List<UserReportModel>();
            string[] attrs = { AppConfig.GetText63(), AppConfig.GetText15(), "pwdLastSet" };

            ILdapSearchResults searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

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
                    continue;
                }
                LdapAttributeSet attributeSet = nextEntry.GetAttributeSet();

                ReportListLockedModel newDTM = new ReportListLockedModel();
                newDTM.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                newDTM.SAMAccountName = FormatFileTimeOrRaw(DirectoryHelper.GetAttributeString(attributeSet, "pwdLastSet"));
                newDTM.NameData = newDTM.Name;
                newDTM.SAMAccountNameData = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());

                Data.Add(newDTM);


            }

            return Data;
        }
        /// <summary>
        /// Lists enabled person entries whose pwdLastSet is 0, with the mail value in
        /// SAMAccountName and the account attribute in SAMAccountNameData.
        /// </summary>
        public static List<UserReportModel> GetUserReportsWithConvertedSam()
        {
            string filter = "(&(objectClass=person)(pwdLastSet=0)(!(userAccountControl:1.2.840.113556.1.4.803:=2)))";

            List<UserReportModel> Data = new List<UserReportModel>();
            string[] attrs = { AppConfig.GetText63(), AppConfig.GetText15(), "mail" };

            ILdapSearchResults searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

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
                    continue;
                }
                LdapAttributeSet attributeSet = nextEntry.GetAttributeSet();

                ReportListLockedModel newDTM = new ReportListLockedModel();

                newDTM.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                // As in the first report, mail runs through FormatFileTimeOrRaw and normally comes
                // back unchanged, since an address does not parse as a number.
                newDTM.SAMAccountName = FormatFileTimeOrRaw(DirectoryHelper.GetAttributeString(attributeSet, "mail"));
                newDTM.NameData = newDTM.Name;
                newDTM.SAMAccountNameData = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());

                Data.Add(newDTM);


            }

            return Data;
        }
        /// <summary>
        /// Lists entries created at or after local midnight seven days ago, comparing whenCreated
        /// in its GeneralizedTime text form.
        /// </summary>
        public static List<UserReportModel> GetUsersModifiedInLastWeek()
        {
            DateTime thirtyDaysDT = DateTime.Today.AddDays(-7);
            // ToUniversalTime moves the local midnight to UTC before formatting, because the
            // string is marked with Z. In a zone two hours ahead of UTC, local midnight becomes
            // 22:00 of the previous day in the string.
            thirtyDaysDT = thirtyDaysDT.ToUniversalTime();
            // The pattern gives fourteen digits, a dot, one tenths-of-a-second digit and a literal
            // Z. That is the same shape ParseLdapDateOrRaw expects when reading such values back.
            string thirtyDaysStr = thirtyDaysDT.ToString("yyyyMMddHHmmss.fZ");

            // The cutoff is compared as a time value, so anything created since that instant
            // matches, whatever its object class.
            string filter = "(whenCreated>=" + thirtyDaysStr.ToString() + ")";


            List<UserReportModel> Data = new List<UserReportModel>();
            string[] attrs = { AppConfig.GetText63(), AppConfig.GetText15(), AppConfig.GetText13() };

            ILdapSearchResults searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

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
                    continue;
                }
                LdapAttributeSet attributeSet = nextEntry.GetAttributeSet();

                ReportListLockedModel newDTM = new ReportListLockedModel();
                newDTM.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                // The attribute named by AppConfig.GetText13() is read back through
                // ParseLdapDateOrRaw; if it is not in the one-fraction-digit GeneralizedTime form,
                // its text is shown as it is.
                newDTM.SAMAccountName = ParseLdapDateOrRaw ( DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText13()) );
                newDTM.NameData = newDTM.Name;
                newDTM.SAMAccountNameData = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());
                Data.Add(newDTM);


            }

            return Data;
        }
        /// <summary>
        /// This matches the report above, but the cutoff is applied to whenChanged, so any change
        /// in the last seven days (creation included) qualifies. The value shown comes from the
        /// attribute named by AppConfig.GetText14().
        /// </summary>
        public static List<UserReportModel> GetUsersModifiedInLastWeekAlt()
        {
            DateTime thirtyDaysDT = DateTime.Today.AddDays(-7);
            thirtyDaysDT = thirtyDaysDT.ToUniversalTime();
            string thirtyDaysStr = thirtyDaysDT.ToString("yyyyMMddHHmmss.fZ");

            string filter = "(whenChanged>=" + thirtyDaysStr.ToString() + ")";


            List<UserReportModel> Data = new List<UserReportModel>();
            string[] attrs = { AppConfig.GetText63(), AppConfig.GetText15(), AppConfig.GetText14() };

            ILdapSearchResults searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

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
                    continue;
                }
                LdapAttributeSet attributeSet = nextEntry.GetAttributeSet();

                ReportListLockedModel newDTM = new ReportListLockedModel();
                newDTM.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                newDTM.SAMAccountName = ParseLdapDateOrRaw(DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText14()));
                newDTM.NameData = newDTM.Name;
                newDTM.SAMAccountNameData = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());
                Data.Add(newDTM);


            }

            return Data;
        }
        /// <summary>
        /// Lists entries with badPasswordTime at or after local midnight seven days ago, showing
        /// that time as a date.
        /// </summary>
        public static List<UserReportModel> GetUsersModifiedSinceWeekBySam()
        {
            DateTime thirtyDaysDT = DateTime.Today.AddDays(-7);
            // Converting to UTC first and then calling ToFileTimeUtc yields the same instant as
            // calling ToFileTimeUtc on the local value, so the cutoff is local midnight seven days
            // ago either way.
            thirtyDaysDT = thirtyDaysDT.ToUniversalTime();

            // badPasswordTime holds a FILETIME count, so it is compared with one. The same shape
            // of comparison appears in the lastLogon and accountExpires reports below.
            string filter = "(badPasswordTime>=" + thirtyDaysDT.ToFileTimeUtc().ToString() + ")";


            List<UserReportModel> Data = new List<UserReportModel>();
            // badPasswordTime is fetched so that the matched time can be shown next to each name.
            string[] attrs = { AppConfig.GetText63(), AppConfig.GetText15(), "badPasswordTime" };

            ILdapSearchResults searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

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
                    continue;
                }
                LdapAttributeSet attributeSet = nextEntry.GetAttributeSet();

                ReportListLockedModel newDTM = new ReportListLockedModel();
                newDTM.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                newDTM.SAMAccountName = FormatFileTimeOrRaw(DirectoryHelper.GetAttributeString(attributeSet, "badPasswordTime"));
                newDTM.NameData = newDTM.Name;
                newDTM.SAMAccountNameData = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());
                Data.Add(newDTM);
            }

            return Data;
        }
        /// <summary>
        /// Lists entries with lastLogon at or after the same seven-day cutoff, with lastLogon shown
        /// as a date. lastLogon is kept per domain controller, so the result reflects the server
        /// this connection reads from.
        /// </summary>
        public static List<UserReportModel> GetUsersModifiedSinceWeekByDate()
        {
            DateTime thirtyDaysDT = DateTime.Today.AddDays(-7);
            thirtyDaysDT = thirtyDaysDT.ToUniversalTime();

            string filter = "(lastLogon>=" + thirtyDaysDT.ToFileTimeUtc().ToString() + ")";


            List<UserReportModel> Data = new List<UserReportModel>();
            string[] attrs = { AppConfig.GetText63(), AppConfig.GetText15(), "lastLogon" };

            ILdapSearchResults searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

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
                    continue;
                }
                LdapAttributeSet attributeSet = nextEntry.GetAttributeSet();

                ReportListLockedModel newDTM = new ReportListLockedModel();
                newDTM.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                newDTM.SAMAccountName = FormatFileTimeOrRaw(DirectoryHelper.GetAttributeString(attributeSet, "lastLogon"));
                newDTM.NameData = newDTM.Name;
                newDTM.SAMAccountNameData = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());
                Data.Add(newDTM);
            }

            return Data;
        }
        /// <summary>
        /// Lists every entry that has any lastLogonTimestamp, but shows lastLogon beside it. The
        /// presence filter picks the entries while the displayed value comes from a different
        /// attribute, so a row can show whatever FormatFileTimeOrRaw returns for an absent
        /// lastLogon.
        /// </summary>
        public static List<UserReportModel> GetUsersModifiedSinceWeekByName()
        {
            string filter = "(lastLogonTimestamp=*)";


            List<UserReportModel> Data = new List<UserReportModel>();
            string[] attrs = { AppConfig.GetText63(), AppConfig.GetText15(), "lastLogon" };

            ILdapSearchResults searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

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
                    continue;
                }
                LdapAttributeSet attributeSet = nextEntry.GetAttributeSet();

                ReportListLockedModel newDTM = new ReportListLockedModel();
                newDTM.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                newDTM.SAMAccountName = FormatFileTimeOrRaw(DirectoryHelper.GetAttributeString(attributeSet, "lastLogon"));
                newDTM.NameData = newDTM.Name;
                newDTM.SAMAccountNameData = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());
                Data.Add(newDTM);


            }

            return Data;
        }
        /// <summary>
        /// Lists entries whose accountExpires is at or after the seven-day cutoff, showing
        /// badPasswordTime as a date.
        /// </summary>
        public static List<UserReportModel> GetUsersModifiedSinceWeekFiltered()
        {
            DateTime thirtyDaysDT = DateTime.Today.AddDays(-7);
            thirtyDaysDT = thirtyDaysDT.ToUniversalTime();

            // accountExpires is a FILETIME count, so the cutoff is one too. An account holding
            // long.MaxValue lies above any cutoff and matches, while one holding 0 lies below it
            // and does not.
            string filter = "(accountExpires>=" + thirtyDaysDT.ToFileTimeUtc().ToString() + ")";


            List<UserReportModel> Data = new List<UserReportModel>();
            string[] attrs = { AppConfig.GetText63(), AppConfig.GetText15(), "badPasswordTime" };

            ILdapSearchResults searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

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
                    continue;
                }
                LdapAttributeSet attributeSet = nextEntry.GetAttributeSet();

                ReportListLockedModel newDTM = new ReportListLockedModel();
                newDTM.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                newDTM.SAMAccountName = FormatFileTimeOrRaw(DirectoryHelper.GetAttributeString(attributeSet, "badPasswordTime"));
                newDTM.NameData = newDTM.Name;
                newDTM.SAMAccountNameData = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());
                Data.Add(newDTM);
            }

            return Data;
        }
        /// <summary>
        /// Lists every entry that carries badPasswordTime, with the two identity fields mirrored
        /// into their Data twins.
        /// </summary>
        public static List<UserReportModel> GetUsersModifiedSinceWeekSimple()
        {
            string filter = "(badPasswordTime=*)";


            List<UserReportModel> Data = new List<UserReportModel>();
            string[] attrs = { AppConfig.GetText63(), AppConfig.GetText15() };

            ILdapSearchResults searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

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
                    continue;
                }
                LdapAttributeSet attributeSet = nextEntry.GetAttributeSet();

                ReportListLockedModel newDTM = new ReportListLockedModel();
                newDTM.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                newDTM.SAMAccountName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());
                newDTM.SAMAccountNameData = newDTM.SAMAccountName;
                newDTM.NameData = newDTM.Name;
                Data.Add(newDTM);
            }

            return Data;
        }
        public static List<UserReportModel> GetUserReportsByNameOnly()
        {
            // This is a presence filter: any entry with a territory value matches, whatever its
            // class.
            string filter = "(territory=*)";


            List<UserReportModel> Data = new List<UserReportModel>();
            string[] attrs = { AppConfig.GetText63(), AppConfig.GetText15() };

            ILdapSearchResults searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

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
                    continue;
                }
                LdapAttributeSet attributeSet = nextEntry.GetAttributeSet();

                ReportListLockedModel newDTM = new ReportListLockedModel();
                newDTM.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                newDTM.SAMAccountName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());
                newDTM.NameData = newDTM.Name;
                newDTM.SAMAccountNameData = newDTM.SAMAccountName;
                Data.Add(newDTM);


            }

            return Data;
        }
        public static List<UserReportModel> GetUserReportsBySamOnly()
        {
            // Any entry with msDS-ReplAttributeMetaData present matches. Only the two identity
            // attributes are fetched, so the metadata itself is never read.
            string filter = "(msDS-ReplAttributeMetaData=*)";


            List<UserReportModel> Data = new List<UserReportModel>();
            string[] attrs = { AppConfig.GetText63(), AppConfig.GetText15() };

            ILdapSearchResults searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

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
                    continue;
                }
                LdapAttributeSet attributeSet = nextEntry.GetAttributeSet();

                ReportListLockedModel newDTM = new ReportListLockedModel();
                newDTM.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                newDTM.SAMAccountName = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText15());
                newDTM.SAMAccountNameData = newDTM.SAMAccountName;
                newDTM.NameData = newDTM.Name;
                Data.Add(newDTM);


            }

            return Data;
        }
        /// <summary>
        /// Lists person entries with pwdLastSet equal to 0, naming each by one piece of the
        /// attribute named by AppConfig.GetText26().
        /// </summary>
        public static List<UserReportModel> GetUsersFromSplitDistinguishedName()
        {
            string filter = "(&(objectClass=person)(pwdLastSet=0))";

            List<UserReportModel> Data = new List<UserReportModel>();
            // sAMAccountName is requested by its literal name here, not through
            // AppConfig.GetText15().
            string[] attrs = { AppConfig.GetText26(), "sAMAccountName" };

            ILdapSearchResults searchResults = App.Connection.Search(" " + App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

            while (searchResults.HasMore())
            {
                try
                {
                    LdapAttributeSet attributeSet = searchResults.Next().GetAttributeSet();

                    ReportListLockedModel newDTM = new ReportListLockedModel();
                    // The value is split on commas, the second piece is kept, and any "<GUID="
                    // text is removed from it; for CN=A,OU=B,DC=C the result is OU=B. A value with
                    // no comma gives a one-element array, and [1] then throws
                    // IndexOutOfRangeException, which the LdapException catch does not take, so it
                    // leaves the method.
                    string name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText26()).Split(new char[] { ',' })[1].Replace("<GUID=", "");
                    newDTM.Name = name;
                    string samAccountName = DirectoryHelper.GetAttributeString(attributeSet, "sAMAccountName");
                    // Only Name and SAMAccountName are set by this method; NameData and
                    // SAMAccountNameData are left as the model starts them.
                    newDTM.SAMAccountName = samAccountName;

                    Data.Add(newDTM);

                }
                catch (LdapException e)
                {
                    Console.WriteLine("Error: " + e.LdapErrorMessage);
                }
            }

            return Data;
        }
        public static List<UserReportModel> GetUsersFromSplitDistinguishedNameAlt()
        {
            // Uses the same split and fields as the previous report, with the filter inverted to
            // person entries whose pwdLastSet is anything but 0. An entry with no pwdLastSet at
            // all also passes the negated test.
            string filter = "(&(objectClass=person)(!(pwdLastSet=0)))";

            List<UserReportModel> Data = new List<UserReportModel>();
            string[] attrs = { AppConfig.GetText26(), "sAMAccountName" };

            ILdapSearchResults searchResults = App.Connection.Search(" " + App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

            while (searchResults.HasMore())
            {
                try
                {
                    LdapAttributeSet attributeSet = searchResults.Next().GetAttributeSet();

                    ReportListLockedModel newDTM = new ReportListLockedModel();
                    string name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText26()).Split(new char[] { ',' })[1].Replace("<GUID=", "");
                    newDTM.Name = name;
                    string samAccountName = DirectoryHelper.GetAttributeString(attributeSet, "sAMAccountName");
                    newDTM.SAMAccountName = samAccountName;

                    Data.Add(newDTM);

                }
                catch (LdapException e)
                {
                    Console.WriteLine("Error: " + e.LdapErrorMessage);
                }
            }

            return Data;
        }
        public static List<UserReportModel> GetUsersFromSplitDistinguishedNameCopy()
        {
            // Person entries with no memberOf value match. memberOf does not list a primary group,
            // so a user whose only membership is its primary group still matches.
            string filter = "(&(objectClass=person)(!(memberOf=*)))";

            List<UserReportModel> Data = new List<UserReportModel>();
            string[] attrs = { AppConfig.GetText26(), "sAMAccountName" };

            ILdapSearchResults searchResults = App.Connection.Search(" " + App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

            while (searchResults.HasMore())
            {
                try
                {
                    LdapAttributeSet attributeSet = searchResults.Next().GetAttributeSet();

                    ReportListLockedModel newDTM = new ReportListLockedModel();
                    string name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText26()).Split(new char[] { ',' })[1].Replace("<GUID=", "");
                    newDTM.Name = name;
                    string samAccountName = DirectoryHelper.GetAttributeString(attributeSet, "sAMAccountName");
                    newDTM.SAMAccountName = samAccountName;

                    Data.Add(newDTM);

                }
                catch (LdapException e)
                {
                    Console.WriteLine("Error: " + e.LdapErrorMessage);
                }
            }

            return Data;
        }
        /// <summary>
        /// Converts GeneralizedTime text to a DateTime and returns it in the current culture's
        /// default format. The pattern requires exactly one fraction digit: fourteen digits
        /// followed by .0Z parse, while a value with no fraction or with three fraction digits does
        /// not. Any failure, null input included, is swallowed and the input is returned unchanged.
        /// </summary>
        public static string ParseLdapDateOrRaw(string inputDateTime)
        {
            try
            {
                // The null provider means the current culture's rules are used for parsing.
                DateTime dateTime = DateTime.ParseExact(inputDateTime, "yyyyMMddHHmmss.fZ", null);
                return dateTime.ToString();
            }
            catch
            {

            }
            return inputDateTime;
        }
        /// <summary>
        /// Reads a decimal FILETIME count and returns it as a local DateTime string, since
        /// FromFileTime converts from UTC to local time. Non-numeric text throws FormatException
        /// and out-of-range counts throw ArgumentOutOfRangeException; both are swallowed and the
        /// input is returned as it came. For 9223372036854775807 the parse succeeds, but the count
        /// lies past DateTime.MaxValue, so the raw digits come back.
        /// </summary>
        public static string FormatFileTimeOrRaw(string inputDateTime)
        {
            try
            {
                DateTime dateTime = DateTime.FromFileTime(Int64.Parse(inputDateTime));
                return dateTime.ToString();
            }
            catch
            {

            }
            return inputDateTime;
        }
        /// <summary>
        /// Builds one status row for every entry of class user. Lock state, lockout time, creation
        /// time, last logon and last bad password go into rep_field1 and rep_field3 to rep_field7,
        /// and rep_field2 is not set.
        /// </summary>
        public static List<UserReportModel> GetUserStatusReport()
        {
            string filter = "(objectClass=user)";

            List<UserReportModel> Data = new List<UserReportModel>();
            string[] attrs = { AppConfig.GetText63(), "lastFailedAttempt", "acctLocked", "lockoutTime", "whenCreated", "lastLogon", "badPasswordTime" };


            ILdapSearchResults searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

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
                    continue;
                }
                LdapAttributeSet attributeSet = nextEntry.GetAttributeSet();
 
                ReportListLockedModel newDTM = new ReportListLockedModel();

                // acctLocked is mapped to fixed labels by exact string match. "0" gives the text
                // 01/01/1600 00:00:00, the digits of long.MaxValue give ~, "1" gives Locked, and
                // any other value gives Unknown.
                string attr1 = DirectoryHelper.GetAttributeString(attributeSet, "acctLocked");
                string attr1DT = "";

                if(attr1 == "0")
                {
                    attr1DT = "01/01/1600 00:00:00";
                }
                else if(attr1 == "9223372036854775807")
                {
                    attr1DT = "~";
                }
                else if(attr1 == "1")
                {
                    attr1DT = "Locked";
                }
                else
                {
                    attr1DT = "Unknown";
                }

                // lockoutTime uses the same table without the Locked case, so only 0 and
                // long.MaxValue get labels. Any other value, a nonzero lock time included, is
                // shown as Unknown rather than as a date.
                string attr2 = DirectoryHelper.GetAttributeString(attributeSet, "lockoutTime");
                string attr2DT = "";

                if (attr2 == "0")
                {
                    attr2DT = "01/01/1600 00:00:00";
                }
                else if (attr2 == "9223372036854775807")
                {
                    attr2DT = "~";
                }
                else
                {
                    attr2DT = "Unknown";
                }

                newDTM.rep_field1 =  DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                newDTM.rep_field3 = "Locked : " + attr1DT;
                newDTM.rep_field4 = "Locked out time : " + attr2DT;
                // whenCreated is added as raw GeneralizedTime text, without going through
                // ParseLdapDateOrRaw.
                newDTM.rep_field5 = "Created : " + DirectoryHelper.GetAttributeString(attributeSet, "whenCreated");
                // Both hold FILETIME counts.
                newDTM.rep_field6 = "Last logon : " + FormatFileTimeOrRaw(DirectoryHelper.GetAttributeString(attributeSet, "lastLogon"));
                newDTM.rep_field7 = "Last bad password : " + FormatFileTimeOrRaw(DirectoryHelper.GetAttributeString(attributeSet, "badPasswordTime"));
                Data.Add(newDTM);
            }

            return Data;
        }
        /// <summary>
        /// Times four subtree searches run back to back and returns a single row holding the
        /// elapsed seconds; no directory entries are listed.
        /// </summary>
        public static List<UserReportModel> MeasureSearchDuration()
        {
            Stopwatch stopWatch = new Stopwatch();

            string filter1 = "(samAccountName=*)";
            string filter2 = "(&(objectClass=colpmputer))";
            string filter3 = "(objectClass=user)";
            string filter4 = "(cn=Administrators)";


            List<UserReportModel> Data = new List<UserReportModel>();
            // This one attribute list is shared by all four searches.
            string[] attrs = { AppConfig.GetText63(), AppConfig.GetText15() };

            // The stopwatch spans only the four Search calls. None of the results is read with
            // HasMore or Next, so the figure covers what each call does before returning, not the
            // fetching of every entry.
            stopWatch.Start();
            ILdapSearchResults searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter1, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

            ILdapSearchResults searchResults1 = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter2, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

            ILdapSearchResults searchResults2 = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter3, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

            ILdapSearchResults searchResults3 = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter4, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });



            stopWatch.Stop();

            ReportListLockedModel dtm = new ReportListLockedModel();

            // TotalSeconds is formatted in the current culture, for example 1.25 sec, and
            // SAMAccountName gets a row of dashes to fill the second field.
            dtm.Name = stopWatch.Elapsed.TotalSeconds.ToString() + " sec";
            dtm.SAMAccountName = "-------";


            Data.Add(dtm);
            return Data;
        }
        /// <summary>
        /// Runs five searches in sequence into one list, with rows in search order. Each search
        /// labels its rows with a fixed category in SAMAccountName: ForeignSecurityPrincipals,
        /// LostandFound, Deleted Objects, Built-in Administrator, then Protected (adminCount=1).
        /// Name is the second comma-separated piece of DistinguishedName.
        /// </summary>
        public static List<UserReportModel> GetUsersFromMultipleOuSearches()
        {
            // filter, attrs and searchResults are reused by every later search; only filter and,
            // for the last two, the base change between them.
            string filter = "cn=ForeignSecurityPrincipals";

            List<UserReportModel> Data = new List<UserReportModel>();
            string[] attrs = { "DistinguishedName", AppConfig.GetText63() };

            ILdapSearchResults searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

            while (searchResults.HasMore())
            {
                try
                {
                    LdapAttributeSet attributeSet = searchResults.Next().GetAttributeSet();

                    ReportListLockedModel newDTM = new ReportListLockedModel();
                    // The split keeps the piece after the first comma, so for CN=X,CN=Y,DC=Z the
                    // row shows CN=Y, the container holding the entry. A value without a comma
                    // throws IndexOutOfRangeException, which is not caught here.
                    string name = DirectoryHelper.GetAttributeString(attributeSet, "DistinguishedName").Split(new char[] { ',' })[1].Replace("<GUID=", "");

                    newDTM.Name = name;
                    newDTM.SAMAccountName = "ForeignSecurityPrincipals";

                    Data.Add(newDTM);

                }
                catch (LdapException e)
                {
                    Console.WriteLine("Error: " + e.LdapErrorMessage);
                }
            }


            filter = "cn=LostandFound";

            searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

            while (searchResults.HasMore())
            {
                try
                {
                    LdapAttributeSet attributeSet = searchResults.Next().GetAttributeSet();

                    ReportListLockedModel newDTM = new ReportListLockedModel();
                    string name = DirectoryHelper.GetAttributeString(attributeSet, "DistinguishedName").Split(new char[] { ',' })[1].Replace("<GUID=", "");

                    newDTM.Name = name;
                    newDTM.SAMAccountName = "LostandFound";

                    Data.Add(newDTM);

                }
                catch (LdapException e)
                {
                    Console.WriteLine("Error: " + e.LdapErrorMessage);
                }
            }

            filter = "cn=Deleted Objects";

            searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

            while (searchResults.HasMore())
            {
                try
                {
                    LdapAttributeSet attributeSet = searchResults.Next().GetAttributeSet();

                    ReportListLockedModel newDTM = new ReportListLockedModel();
                    string name = DirectoryHelper.GetAttributeString(attributeSet, "DistinguishedName").Split(new char[] { ',' })[1].Replace("<GUID=", "");

                    newDTM.Name = name;
                    newDTM.SAMAccountName = "Deleted Objects";

                    Data.Add(newDTM);

                }
                catch (LdapException e)
                {
                    Console.WriteLine("Error: " + e.LdapErrorMessage);
                }
            }


            // memberOf is compared for equality with this exact text.
            filter = "(memberOf=CN=Administrators,CN=Builtin)";

            searchResults = App.Connection.Search(" " + App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

            while (searchResults.HasMore())
            {
                try
                {
                    LdapAttributeSet attributeSet = searchResults.Next().GetAttributeSet();

                    ReportListLockedModel newDTM = new ReportListLockedModel();
                    string name = DirectoryHelper.GetAttributeString(attributeSet, "DistinguishedName").Split(new char[] { ',' })[1].Replace("<GUID=", "");

                    newDTM.Name = name;
                    newDTM.SAMAccountName = "Built-in Administrator";

                    Data.Add(newDTM);

                }
                catch (LdapException e)
                {
                    Console.WriteLine("Error: " + e.LdapErrorMessage);
                }
            }


            // Only the Users container under the base is searched here, for person-and-user
            // entries with adminCount equal to 1.
            filter = "(&(objectClass=person)(objectclass=user)(adminCount=1))";

            searchResults = App.Connection.Search("CN=Users," + App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

            while (searchResults.HasMore())
            {
                try
                {
                    LdapAttributeSet attributeSet = searchResults.Next().GetAttributeSet();

                    ReportListLockedModel newDTM = new ReportListLockedModel();
                    string name = DirectoryHelper.GetAttributeString(attributeSet, "DistinguishedName").Split(new char[] { ',' })[1].Replace("<GUID=", "");

                    newDTM.Name = name;
                    newDTM.SAMAccountName = "Protected (adminCount=1)";

                    Data.Add(newDTM);

                }
                catch (LdapException e)
                {
                    Console.WriteLine("Error: " + e.LdapErrorMessage);
                }
            }

            return Data;
        }
        /// <summary>
        /// Lists every group under the base, putting in SAMAccountName whatever
        /// DirectoryHelper.GetAttributeString returns for Member.
        /// </summary>
        public static List<UserReportModel> GetUserReportsByContainer()
        {
            string filter = "(&(objectClass=group))";

            List<UserReportModel> Data = new List<UserReportModel>();
            string[] attrs = { AppConfig.GetText63(), "Member" };


            ILdapSearchResults searchResults = App.Connection.Search(" " + App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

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
                    continue;
                }
                LdapAttributeSet attributeSet = nextEntry.GetAttributeSet();

                ReportListLockedModel newDTM = new ReportListLockedModel();
                newDTM.Name = DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());
                // Member is requested and read with a capital M; LDAP attribute names are
                // case-insensitive, so this reads the member attribute.
                newDTM.SAMAccountName = DirectoryHelper.GetAttributeString(attributeSet, "Member");

                Data.Add(newDTM);


            }

            return Data;
        }
        /// <summary>
        /// Builds one row per trustedDomain entry, with display name, SID filtering text, trust
        /// direction and trust partner in Name and rep_field2 to rep_field4.
        /// </summary>
        public static List<UserReportModel> GetUserReportsWithPasswordAgeDays()
        {
            string filter = "(objectClass=trustedDomain)";

            List<UserReportModel> Data = new List<UserReportModel>();
            // securityIdentifier is requested so it can be read both as text and as bytes below.
            string[] attrs = { "trustDirection", "securityIdentifier", "trustPartner", AppConfig.GetText63() };


            // ScopeSub searches the trustedDomain entries under the base.
            ILdapSearchResults searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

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
                    continue;
                }
                LdapAttributeSet attributeSet = nextEntry.GetAttributeSet();

                ReportListLockedModel newDTM = new ReportListLockedModel();
                newDTM.Name = "Display Name : " + DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());

                // A securityIdentifier whose string form is exactly "0" is shown as No. Any other
                // value is read again as bytes and converted, so the label then carries a SID
                // rather than a yes or no.
                if (DirectoryHelper.GetAttributeString(attributeSet, "securityIdentifier") == "0")
                {
                    newDTM.rep_field2 = "SID Filtering : No";
                }
                else
                {
                    // The value is a binary SID, shown in its S-1-5-... form.
                    newDTM.rep_field2 = "SID Filtering : " + DirectoryHelper.BytesToSid(DirectoryHelper.GetAttributeBytes(attributeSet, "securityIdentifier"));
                }

                // trustDirection is shown as the stored number, without translation.
                newDTM.rep_field3 = "Trust Direction : " + DirectoryHelper.GetAttributeString(attributeSet, "trustDirection");
                // The partner is the trusted domain's name.
                newDTM.rep_field4 = "Trust Partner : " + DirectoryHelper.GetAttributeString(attributeSet, "trustPartner");
                Data.Add(newDTM);
            }

            return Data;
        }
        /// <summary>
        /// Builds one row per trustedDomain entry with trust attributes, creation and change dates,
        /// and trust type.
        /// </summary>
        public static List<UserReportModel> GetUserReportsWithPasswordAgeDetails()
        {
            string filter = "(objectClass=trustedDomain)";

            List<UserReportModel> Data = new List<UserReportModel>();
            string[] attrs = { "whenCreated", "whenChanged", "trustType", "trustAttributes", AppConfig.GetText63() };


            ILdapSearchResults searchResults = App.Connection.Search(App.LoginViewModel.BaseSchema, LdapConnection.ScopeSub, filter, attrs, false, new LdapSearchConstraints { ReferralFollowing = false });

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
                    continue;
                }
                LdapAttributeSet attributeSet = nextEntry.GetAttributeSet();

                ReportListLockedModel newDTM = new ReportListLockedModel();
                newDTM.Name = "Display Name : " + DirectoryHelper.GetAttributeString(attributeSet, AppConfig.GetText63());

                // trustAttributes and trustType are shown as their stored numbers. The padded
                // labels line the colons up in one column in a fixed-width font.
                newDTM.rep_field2 = "Trust Attributes : " + DirectoryHelper.GetAttributeString(attributeSet, "trustAttributes");
                // Both are GeneralizedTime text.
                newDTM.rep_field3 = "Creation Date    : " + ParseLdapDateOrRaw(DirectoryHelper.GetAttributeString(attributeSet, "whenCreated"));
                newDTM.rep_field4 = "Modified Date    : " + ParseLdapDateOrRaw(DirectoryHelper.GetAttributeString(attributeSet, "whenChanged"));
                newDTM.rep_field5 = "Trust Type       : " + DirectoryHelper.GetAttributeString(attributeSet, "trustType");


                Data.Add(newDTM);


            }

            return Data;
        }
    }
}
