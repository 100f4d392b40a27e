/*
 * Shows a group's directory attributes: the constructor binds the page to a fresh view model, and
 * each appearance fetches attributes by the group's SamAccountName and assigns them to that model.
 */
using ActiveDirectoryClient;
using branoza.Models;
using branoza.Models.Groups;
using UserAttributes;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoza.Views.Groups;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class GroupAttributesPage : ContentPage
{
	private GroupTabPage _tabpage;
	private GroupModel _group;
	private AttributesViewModel _vm;

	public GroupAttributesPage(GroupModel group, GroupTabPage tabpage)
	{
		InitializeComponent ();

        // Only iOS in dark theme gets the black background.
        if (Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == Xamarin.Forms.OSAppTheme.Dark)
        {
            BackgroundColor = Color.Black;
        }

        _group = group;
        _tabpage = tabpage;
        _vm = new AttributesViewModel();
        BindingContext = _vm;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Runs on every appearance, so returning to the page reloads the list.
        List<AttributesModel> attributes = DirectoryService.GetUserAttributes(_group.SamAccountName);
        _vm.Attributes = attributes;

    }

}
