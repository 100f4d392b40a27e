/*
 * Lets the user choose what kind of directory object to create inside the organizational unit
 * passed to the constructor. The unit string is stored on a view model that also serves as the
 * page's binding context. Choosing a list row pushes the matching creation page and hands it that
 * same unit. Each time the page appears, the list's selection is replaced so that a later choice
 * raises a selection change again.
 */
using branoza.Models.Browse;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using branoza.Models;
using branoza;
using System.Net.Http;
using Newtonsoft.Json;
using branoza.Helpers;
using Newtonsoft.Json.Linq;
using BrowseAdd;
using Application = Xamarin.Forms.Application;

namespace branoza.Views.Browse
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BrowseAddPage : ContentPage
    {
        BrowseAddViewModel myModel;

        public BrowseAddPage(string ou)
        {
            InitializeComponent();
            // Only iOS in dark mode gets an explicit black background; every other case keeps the
            // default.
            if (Device.RuntimePlatform == "iOS" && Application.Current.RequestedTheme == OSAppTheme.Dark)
                BackgroundColor = Color.Black;

            myModel = new BrowseAddViewModel();
            myModel.OU = ou;
            BindingContext = myModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Title = "Add";

            // Replacing the selection means picking the same row after returning still raises
            // OnItemSelected. This blank model's Action must match no case below, or the page
            // would navigate again.
            MyListView.SelectedItem = new BrowseAddModel();

        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = ((BrowseAddModel)e.SelectedItem);

            // An Action that matches no case leaves the page where it is.
            switch (item.Action)
            {
                case "User":
                    await Navigation.PushAsync(new CreateUserPage(myModel.OU));
                    break;
                case "Group":
                    await Navigation.PushAsync(new Groups.CreateGroupPage(myModel.OU));
                    break;
                case "OU":
                    await Navigation.PushAsync(new OrganizationalUnit.CreateOUPage(myModel.OU));
                    break;
                case "Computer":
                    await Navigation.PushAsync(new Computers.CreateComputerPage(myModel.OU));
                    break;
            }
        }
    }
}
