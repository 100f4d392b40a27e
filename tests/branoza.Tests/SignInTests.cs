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
        public const string Admin = "CN=Administrator,CN=Users";
        public const string BaseDn = "DC=example,DC=test";
        public static string Password => Environment.GetEnvironmentVariable("BRANOZA_DC_PASSWORD") ?? "Branoza-Admin-2026";

        public static LoginViewModel Login(bool ssl = false, string password = null) => new LoginViewModel
        {
            Host = Host, Username = Admin, Password = password ?? Password, Simple_IsPlain = !ssl, Simple_IsSSL = ssl,
        };
    }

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
