/*
 * Builds the professional upgrade page, turns it black under Android dark theme, and starts a
 * store purchase from its upgrade handler.
 */
using System;
using Branoza.Services;
using Xamarin.Forms;

namespace branoza.Views.Settings
{
    public partial class professionalYearPage : ContentPage
    {
        public professionalYearPage()
        {
            // Must run first so featuresTable exists before its background is set.
            InitializeComponent();
            // Other platforms and light theme keep the colours InitializeComponent set.
            if (Device.RuntimePlatform == Device.Android && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                BackgroundColor = Color.Black;
                featuresTable.BackgroundColor = Color.Black;
            }
        }

        void Handle_UpgradeClick(object sender, System.EventArgs e)
        {
            DirectoryHelper.PurchaseProductAsync("https://store.example/upgrade/", "Upgrade to Professional");
        }
    }
}
