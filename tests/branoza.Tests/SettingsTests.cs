using branoza.ViewModels;
using branoza.Views;
using Host;
using Reporting.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace branoza.Tests
{
    [Collection("app")]
    public class SettingsTests
    {
        [Theory]
        [InlineData("firstLeftRadio", "Simple_IsPlain")]
        [InlineData("secondLeftRadio", "Simple_IsSSL")]
        [InlineData("firstRightRadio", "DigestMD5_IsPlain")]
        [InlineData("secondRightRadio", "DigestMD5_IsSSL")]
        public void AProfileSavedWithABindOptionSignsInTheSameWayWhenPicked(string radio, string option)
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", System.IO.Directory.CreateTempSubdirectory().FullName);
            var app = Phone.Start();
            App.isPurchased = "Free_Full";
            var add = new AddProfilePage();
            add.FindByName<EntryCell>("nameEntry").Text = "dc";
            add.FindByName<EntryCell>("userNameEntry").Text = Dc.Admin;
            add.FindByName<EntryCell>("hostEntry").Text = Dc.Host;
            add.FindByName<RadioButton>(radio).IsChecked = true;
            app.MainPage.Navigation.PushAsync(add);
            Platform.Settle(app);
            ((IButtonController)add.FindByName<Button>("saveButton")).SendClicked();
            Platform.Settle(app);

            var login = new LoginRadioPage();
            app.MainPage = new NavigationPage(login);
            Platform.Settle(app);

            var model = (LoginViewModel)login.BindingContext;
            Assert.Equal(Dc.Host, model.Host);
            Assert.True((bool)typeof(LoginViewModel).GetProperty(option).GetValue(model));
            Assert.Single(new[] { model.Simple_IsPlain, model.Simple_IsSSL, model.DigestMD5_IsPlain, model.DigestMD5_IsSSL }, b => b);
        }

        [Theory]
        [InlineData("userReportList", 12, "lockedUsers")]
        [InlineData("groupReportList", 13, "securityGroups")]
        [InlineData("computerReportList", 0, null)]
        public void EachReportTabListsTheReportsOfItsKind(string tab, int count, string oneOf)
        {
            var reports = new ReportListViewModel().FilterReports(tab);

            Assert.Equal(count, reports.Count);
            if (oneOf != null) Assert.Contains(reports, r => r.SubType == oneOf);
        }
    }
}
