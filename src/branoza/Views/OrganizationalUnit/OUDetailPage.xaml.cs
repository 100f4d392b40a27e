/*
 * Shows the details of one organizational unit and lets the user delete or move it. The
 * constructor keeps the unit model and the owning tab page. Each time the page appears,
 * OnAppearing fetches the unit's details by distinguished name and stores them in the view model.
 * The delete and move handlers rely on that loaded detail. Delete asks for confirmation, calls
 * DirectoryHelper.Delete, and returns through the tab page if it succeeds. Move swaps navigation
 * bars and pushes MoveOUPage. The More button offers both actions from an action sheet.
 */
using branoza.Extensions;
using branoza.Models.OrganizationalUnit;
using branoza.ViewModels;
using Branoza.Services;
using DirectoryData;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoza.Views.OrganizationalUnit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OUDetailPage : ContentPage
    {
        private OusModel _Model;
        private OUTabPage TabPage;
        private OuDetailViewModel viewModel;

        public OUDetailPage(OusModel ou, OUTabPage tabpage)
        {
            InitializeComponent();
            // On iOS in dark theme the background is forced to black; other platforms keep the
            // default.
            if (Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                this.BackgroundColor = Color.Black;
            }

            _Model = ou;
            TabPage = tabpage;
            viewModel = new OuDetailViewModel();
            BindingContext = viewModel;
        }

        protected override void OnAppearing()
        {
            // Hides this page's own bar and lets the tab page show its navigation; the move paths
            // reverse both before pushing.
            NavigationPage.SetHasNavigationBar(this, false);
            TabPage.ShowHideNavigatioPage(true);
            base.OnAppearing();
            // The detail is reloaded on every appearance, so returning from the move page shows
            // current data.
            var detailmodel = OrganizationalUnitService.GetOrganizationalUnitDetail(_Model.DistinguishedName);
            viewModel.Detail = detailmodel;
        }

        private async void DeleteButton_Clicked(object sender, EventArgs e)
        {
           // viewModel.Detail is set only in OnAppearing, so this depends on that having run.
           var res = await Application.Current.MainPage.DisplayAlert(Strings.AlertTitle, Strings.OUDetailConfirmationTitle + viewModel.Detail.Name, Strings.AlertTitle, Strings.Cancel);
            if(!res)
                return;

            // The page navigates back only when Delete returns true; on false it stays open.
            if (DirectoryHelper.Delete(viewModel.Detail.DistinguishedName))
            {
                TabPage.GoBack();
            }
        }

        private async void MoveButton_Clicked(object sender, EventArgs e)
        {
            TabPage.ShowHideNavigatioPage(false);
            NavigationPage.SetHasNavigationBar(this, true);
            await Navigation.PushAsync(new MoveOUPage(_Model, TabPage));
        }

        private async void MoreButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The returned text is compared with the same Strings constants that labelled the
                // buttons.
                var action = await DisplayActionSheet(Strings.Options, Strings.Cancel, Strings.DeleteOu, Strings.MoveOu);
                switch (action)
                {
                    case Strings.Cancel:
                        break;
                    case Strings.DeleteOu:
                        var res = await Application.Current.MainPage.DisplayAlert(Strings.AlertTitle, Strings.OUDetailConfirmationTitle + viewModel.Detail.Name, Strings.AlertTitle, Strings.Cancel);
                        if (!res)
                            return;
                        if (DirectoryHelper.Delete(viewModel.Detail.DistinguishedName))
                        {
                            TabPage.GoBack();
                        }
                        break;
                    case Strings.MoveOu:
                        TabPage.ShowHideNavigatioPage(false);
                        NavigationPage.SetHasNavigationBar(this, true);
                        await Navigation.PushAsync(new MoveOUPage(_Model,TabPage));
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the chosen action are shown in an alert, so they do not escape
                // this async void handler.
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
        }
    }
}
