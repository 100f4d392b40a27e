/*
 * Opens and authenticates the LDAP connection the rest of the app shares, then reads a directory
 * limit from it. Login picks the port and security from the view model's flags, connects, and
 * reads the default naming context from the root DSE. It then binds with either SASL DIGEST-MD5 or
 * a simple bind, and stores the connection and model in App before calling LoadMaxPageSize, which
 * depends on both. LoadBaseSchema and LoadMaxPageSize each read a single base-scope entry, skip
 * results that throw LdapException, and write one value into App state.
 */
using System;
using System.Collections.Generic;
using Novell.Directory.Ldap;
using System.Linq;
using Novell.Directory.Ldap.Sasl;
using System.Security.Cryptography.X509Certificates;
using branoza;
using branoza.ViewModels;
using System.Net.Security;
using branoza.Common;
using ActiveDirectoryClient;
using Branoza.Services;
using Configuration;

namespace LdapLogin
{
    class LdapLoginService
    {
        /// <summary>
        /// Exceptions from Connect, StartTls or Bind are not caught here, so a failed login leaves
        /// App.Connection and App.LoginViewModel as they were.
        /// </summary>
        public static void Login(LoginViewModel model)
        {
            AppConstants appConstants = AppConstants.GetAppConstants();
            string normalUsername = DirectoryHelper.StripDomainSuffix(model.Username);
            string baseDomain = string.Empty;


            LdapConnection conn = new LdapConnection();
            conn.ConnectionTimeout = AppConfig.TimeoutMs;

            // The port is PrimaryCount by default and for a plain simple bind, TertiaryCount for
            // both DIGEST-MD5 modes, and SecondaryCount for a simple bind over SSL.
            int port = AppConfig.PrimaryCount;

            if (model.DigestMD5_IsPlain || model.DigestMD5_IsSSL)
            {
                port = AppConfig.TertiaryCount;

                conn.Connect(model.Host, port);

                // Read before binding. The naming context is passed to the digest request here,
                // and in the simple path it becomes part of the bind name.
                baseDomain = conn.GetRootDseInfo().DefaultNamingContext;
                model.BaseDomain = DirectoryHelper.JoinSplitLines(baseDomain);

                var ssl = new SaslDigestMd5Request(normalUsername, model.Password, model.BaseDomain, model.Host);

                if (model.DigestMD5_IsSSL == true)
                {
                    // Accepts the server certificate only when validation reported no policy
                    // errors. StartTls then upgrades the already open connection, so the digest
                    // bind that follows runs over TLS.
                    conn.UserDefinedServerCertValidationDelegate += (sender, certificate, chain, sslPolicyErrors) =>
                    {
                        return sslPolicyErrors == SslPolicyErrors.None;
                    };
                    conn.StartTls();
                }

                conn.Bind(ssl);

            }
            else if (model.Simple_IsSSL || model.Simple_IsPlain)
            {
                if (model.Simple_IsSSL)
                {
                    port = AppConfig.SecondaryCount;

                    conn.UserDefinedServerCertValidationDelegate += (sender, certificate, chain, sslPolicyErrors) =>
                    {
                        return sslPolicyErrors == SslPolicyErrors.None;
                    };
                    // SecureSocketLayer is set before Connect so the TLS handshake happens when
                    // the socket opens on the SSL port chosen above.
                    conn.SecureSocketLayer = true;
                }

                conn.Connect(model.Host, port);

                baseDomain = conn.GetRootDseInfo().DefaultNamingContext;
                model.BaseDomain = DirectoryHelper.JoinSplitLines(baseDomain);


                // The simple bind name joins the stripped user name, the Comma constant and
                // BaseDomain, in that order.
                normalUsername = normalUsername + appConstants.Comma + model.BaseDomain;

                conn.Bind(normalUsername, model.Password);
            }

            App.Connection = conn;
            // BaseSchema gets the raw naming context, while BaseDomain holds the JoinSplitLines
            // form. The organizational-unit searches use BaseSchema as their search base.
            model.BaseSchema = baseDomain;
            App.LoginViewModel = model;
            // This call must come after the two App assignments, because LoadMaxPageSize reads
            // App.Connection and App.LoginViewModel.BaseSchema.
            LoadMaxPageSize();
        }

        #region Main Methods

        /// <summary>
        /// Searches the root DSE (empty base, scope 0) and stores its schemaNamingContext in
        /// App.LoginViewModel.BaseSchema, replacing the naming context that Login put there.
        /// </summary>
        public static void LoadBaseSchema()
        {
            AppConstants appConstants = AppConstants.GetAppConstants();

            string defaultNamingContext = appConstants.DefaultNamingContext;

            LdapConnection conn = App.Connection;

            ILdapSearchResults searchResults = conn.Search("", 0, defaultNamingContext, null, false, new LdapSearchConstraints() { ReferralFollowing = false });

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

                string schema = DirectoryService.GetAttributeStringOrNull(attributeSet, "schemaNamingContext");
                App.LoginViewModel.BaseSchema = schema;
                // Only the first entry that is read successfully is used.
                break;

            }
        }

        /// <summary>
        /// Reads the MaxPageSize entry from the lDAPAdminLimits values of the entry named by
        /// formatting ConfigurationNamingContext with BaseSchema, and stores the number in
        /// App.MaxPageSize. Every miss leaves the loop through break and leaves App.MaxPageSize
        /// unchanged.
        /// </summary>
        public static void LoadMaxPageSize()
        {
            AppConstants appConstants = AppConstants.GetAppConstants();

            string defaultNamingContext = appConstants.DefaultNamingContext;

            string configurationNamingContext = appConstants.ConfigurationNamingContext;
            configurationNamingContext = string.Format(configurationNamingContext, App.LoginViewModel.BaseSchema);
            LdapConnection conn = App.Connection;

            ILdapSearchResults searchResults = conn.Search(// The sub tree 
                                                          // on which to perform the search.
                                                          configurationNamingContext,
                                                          // The scope of the entries to search. 
                                                          // Can be SCOPE_BASE, SCOPE_ONE, or SCOPE_SUB
                                                          0,

                                                          // Search filter.
                                                          defaultNamingContext,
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

                List<string> properties = DirectoryService.GetAttributeValues(attributeSet, "lDAPAdminLimits")?.ToList();
                if (properties == null || properties.Count <= 0) break;

                // Contains is case-sensitive and picks the first value that holds MaxPageSize
                // anywhere in it.
                string windowsPageSize = properties.FirstOrDefault(x => x.Contains("MaxPageSize"));
                if (windowsPageSize == null) break;

                // Removing "MaxPageSize=" keeps only the number. For example "MaxPageSize=1000"
                // becomes "1000". Any other surrounding text remains and makes int.Parse throw.
                string maxPageSize = windowsPageSize?.Replace("MaxPageSize=", "");

                if (string.IsNullOrEmpty(maxPageSize)) break;

                // int.Parse throws FormatException on leftover text and OverflowException beyond
                // the int range. Neither is caught, so when called from Login the exception
                // reaches Login's caller.
                App.MaxPageSize = int.Parse(maxPageSize);
                break;
            }
        }
        #endregion
    }
}
