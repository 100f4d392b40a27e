/*
 * Helpers for tests that run against a live directory, and the sign-in tests built on them. Dc
 * holds the server address, admin name, base DN and password, and builds a LoginViewModel for a
 * simple bind. It also adds, reads and removes entries through App.Connection, which exists only
 * after a sign-in has succeeded. SignInTests call LdapLoginService.Login directly and check the
 * shared App state it leaves behind: the connection, the base DN and the page size limit.
 */
using branoza;
using branoza.ViewModels;
using LdapLogin;
using Novell.Directory.Ldap;
using Xunit;

namespace branoza.Tests
{
    /// <summary>The directory the tests run against: the Samba AD DC that scripts/dc.sh starts.</summary>
    public static class Dc
    {
        public const string Host = "127.0.0.1";
        /// <summary>
        /// This is passed as the username as it stands, without the BaseDn suffix.
        /// </summary>
        public const string Admin = "CN=Administrator,CN=Users";
        public const string BaseDn = "DC=example,DC=test";
        /// <summary>
        /// The environment variable takes precedence, so a server set up with a different admin
        /// password works without editing the tests.
        /// </summary>
        public static string Password => Environment.GetEnvironmentVariable("BRANOZA_DC_PASSWORD") ?? "Branoza-Admin-2026";

        /// <summary>
        /// ssl selects exactly one of the two simple-bind flags: false selects plain and true
        /// selects SSL.
        /// </summary>
        public static LoginViewModel Login(bool ssl = false, string password = null) => new LoginViewModel
        {
            Host = Host, Username = Admin, Password = password ?? Password, Simple_IsPlain = !ssl, Simple_IsSSL = ssl,
        };

        /// <summary>Adds a test object through the signed-in connection; attributes as "name=value".</summary>
        public static string Add(string dn, params string[] attributes)
        {
            var set = new LdapAttributeSet();
            // A split count of 2 keeps any later '=' inside the value, so "description=a=b" stores
            // "a=b".
            foreach (var a in attributes.Select(a => a.Split('=', 2))) set.Add(new LdapAttribute(a[0], a[1]));
            App.Connection.Add(new LdapEntry(dn, set));
            return dn;
        }

        /// <summary>An attribute's values as the directory holds them now; null when the entry does not exist.</summary>
        public static string[] Read(string dn, string attribute)
        {
            // Result code 32 is the LDAP noSuchObject answer and becomes null; any other
            // LdapException propagates to the test.
            try
            {
                // A base-scope search with (objectClass=*) can match only the entry at dn itself,
                // so Next returns that single entry.
                var entry = App.Connection.Search(dn, LdapConnection.SCOPE_BASE, "(objectClass=*)", new[] { attribute }, false, new LdapSearchConstraints()).Next();
                // A missing attribute gives an empty array, so null always means the entry itself
                // is absent.
                return entry.GetAttribute(attribute)?.StringValueArray ?? new string[0];
            }
            catch (LdapException e) when (e.ResultCode == 32) { return null; }
        }

        /// <summary>Stops and starts the server, so it drops every connection from its side.</summary>
        public static void Restart()
        {
            // The repository root is the test binary's directory cut at /tests/, so that directory
            // must contain that segment.
            var root = AppContext.BaseDirectory[..AppContext.BaseDirectory.IndexOf("/tests/")];
            // Runs dc.sh with "stop" and then with no argument, waiting for each, so the server is
            // back up before the caller continues.
            foreach (var args in new[] { "stop", "" })
                System.Diagnostics.Process.Start(root + "/scripts/dc.sh", args).WaitForExit();
        }

        public static void Remove(params string[] dns)
        {
            // Each DN is deleted on its own and LdapException is swallowed, so cleaning up an
            // entry that was never created does not fail a test.
            foreach (var dn in dns)
                try { App.Connection.Delete(dn); } catch (LdapException) { }
        }
    }

    /// <summary>
    /// Tests in the shared "app" collection do not run in parallel, because they all touch the
    /// static App state.
    /// </summary>
    [Collection("app")]
    public class SignInTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SimpleBindConnectsAndReadsTheDirectoryLimits(bool ssl)
        {
            LdapLoginService.Login(Dc.Login(ssl));

            Assert.True(App.Connection.Connected);
            Assert.Equal(Dc.BaseDn, App.LoginViewModel.BaseSchema);
            // The limit is read from the server during login; the test expects 1000.
            Assert.Equal(1000, App.MaxPageSize);
        }

        [Fact]
        public void WrongPasswordThrowsTheServersRefusal()
        {
            var e = Assert.Throws<LdapException>(() => LdapLoginService.Login(Dc.Login(password: "wrong")));
            Assert.Equal(49, e.ResultCode);
            Assert.Contains("52e", e.LdapErrorMessage);
        }
    }
}
