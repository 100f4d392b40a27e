/*
 * Code-behind for a settings page that blacks out its page and table background under iOS dark
 * theme and, on a button click, asks to restore the monthly and yearly professional purchases.
 */
using System;
using Branoza.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace branoza.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class professionalMonthPage : ContentPage
    {
        public professionalMonthPage()
        {
            InitializeComponent();

            // The theme is read once, in the constructor, so a later theme change does not
            // recolour the page.
            if (Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                BackgroundColor = Color.Black;
                // MyTableView exists only after InitializeComponent has run.
                MyTableView.BackgroundColor = Color.Black;
            }

		}

        void restorePurchasesButton_Clicked(object sender, EventArgs e)
        {
            DirectoryHelper.RestorePurchasesAsync(ProductInfo.SIGNIFY_PROF_MONTHLY, ProductInfo.SIGNIFY_PROF_YEARLY);
        }
    }
}
