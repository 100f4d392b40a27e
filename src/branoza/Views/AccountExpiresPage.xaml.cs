/*
 * Shows and edits whether a directory user's account expires. The constructor wraps the given user
 * in a view model that is bound to the page. Each time the page appears, it reads one attribute
 * for the user's SamAccountName, sets the never-expires flag and checkbox from that value, and
 * otherwise turns the value into the expiry date. The checkbox and tap handlers keep the model
 * flag in step with the checkbox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using branoza.AccountExpiry;
using ActiveDirectoryClient;
using Configuration;
using Branoza.Services;
using Resources;
using branoza.Models;
namespace branoza.Views;

public partial class AccountExpiresPage : ContentPage
{
	AccountExpiryViewModel model;
	public AccountExpiresPage(UserModel _user)
	{
		InitializeComponent();
		// The background is forced to black only when both the platform check and the dark theme
		// check hold.
		if (Device.RuntimePlatform == StringTable.GetString2(808) && Application.Current.RequestedTheme == OSAppTheme.Dark)
		{
			BackgroundColor = Color.Black;
		}
		model = new AccountExpiryViewModel();
		model.User = _user;
		BindingContext = model;
	}
	protected override void OnAppearing()
	{
		base.OnAppearing();
		// If an AccountPage is on the navigation stack, its parent page's navigation is hidden
		// while this page shows.
		var page = Navigation.NavigationStack.FirstOrDefault(p => p.GetType() == typeof(AccountPage));
		if (page is not null)
			((AccountPage)page).parentPage.ShowHideNavigatioPage(false);
        var items = new List<string>();
        items.Add(AppConfig.GetText30());
        var u = DirectoryService.SearchEntries(model.User.SamAccountName, items.ToArray());
        // The current time stays as the expiry date when there is no result, the value is empty,
        // or the account never expires.
        model.AccountExpiresDate = DateTime.Now;
        // Only the first result is read, because both branches break.
        foreach (var result in u)
        {
            var _credentials = DirectoryService.GetAttributeStringOrNull(result.GetAttributeSet(), AppConfig.GetText30());
			model.AccountNeverExpires =  DirectoryHelper.IsMatchingKey(_credentials);
            var login = _credentials;
            expireCheckBox.IsChecked = model.AccountNeverExpires;
            if (model.AccountNeverExpires || string.IsNullOrEmpty(login))
                break;
            else
            {
                var crazyDateTime = DirectoryHelper.TicksToDateTime(login);
                model.AccountExpiresDate = crazyDateTime;
                break;
            }
        }
		Title = model.User.Name;
    }
	private void ExpireCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
	{
        model.AccountNeverExpires = expireCheckBox.IsChecked;
        // A never-expiring account leaves the date picker greyed out and disabled.
        if(expireCheckBox.IsChecked)
        {
            expireDatePicker.IsEnabled = false;
            expireDatePicker.TextColor = Color.Gray;
        }
        else
        {
            expireDatePicker.IsEnabled = true;
            expireDatePicker.TextColor = Color.Default;
        }
    }
	private void DatePicker_DateSelected(object sender, DateChangedEventArgs e)
	{

	}
	private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
	{
        // Tapping flips the checkbox and copies the new state to the model.
        expireCheckBox.IsChecked = !expireCheckBox.IsChecked;
		model.AccountNeverExpires = expireCheckBox.IsChecked;
    }
}
