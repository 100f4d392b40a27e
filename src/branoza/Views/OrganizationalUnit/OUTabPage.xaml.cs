/*
 * Builds a two-tab page for one OusModel: a detail tab wrapped in its own NavigationPage, and an
 * attributes tab. Both tabs receive the model and this page, so they can call back into it to show
 * or hide the navigation bar or go back. Every tab switch makes the bar visible again.
 */
using branoza.Common;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using branoza;
using branoza.Models.OrganizationalUnit;

namespace branoza.Views.OrganizationalUnit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OUTabPage : TabbedPage
    {
        OusModel model;
	    public OUTabPage (OusModel ou)
		{
			InitializeComponent();
            // Only iOS in dark theme gets a black background; other platforms keep the default.
            if(Device.RuntimePlatform == Device.iOS && Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                BackgroundColor = Color.Black;
            }
            this.model = ou;
            // Wrapping the detail tab in a NavigationPage gives it its own stack for pushing pages
            // inside the tab.
            var detailNavigationController = new NavigationPage(new OUDetailPage(this.model,this));

            detailNavigationController.Title = AppResources.DetailPage;
            detailNavigationController.IconImageSource = Xamarin.Forms.ImageSource.FromFile("ic_user_detail");
            Children.Add(detailNavigationController);

            // The attributes tab is added directly, with no navigation stack of its own.
            var attributeNavigationController = new OUAttributesPage(this.model, this);
            attributeNavigationController.Title = AppResources.AttributesPage;
            attributeNavigationController.IconImageSource =  Xamarin.Forms.ImageSource.FromFile("ic_user_attributes");
            Children.Add(attributeNavigationController);
            CurrentPageChanged += TabbedPage_ChildCurrentPageChanged;
            Title = this.model.Name;
		}

        public void ShowHideNavigatioPage(bool value)
        {
            NavigationPage.SetHasNavigationBar(this, value);
        }


        /// <summary>
        /// Restoring the bar on each switch keeps a bar hidden by one tab from staying hidden on
        /// the other.
        /// </summary>
        private void TabbedPage_ChildCurrentPageChanged(object sender, EventArgs e)
        {
            var index = Children.IndexOf(CurrentPage);

            ShowHideNavigatioPage(true);
        }

        /// <summary>
        /// Pops the top page of the stack this tabbed page sits in; because it is async void,
        /// callers can't await it.
        /// </summary>
        public async void GoBack()
        {
            await Navigation.PopAsync();
        }

    }
}
