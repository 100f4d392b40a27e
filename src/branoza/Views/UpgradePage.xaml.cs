/*
 * Fills the upgrade button, section titles and labels from the string table when the page is
 * built, and paints the page and feature table black on one platform in dark theme. Tapping the
 * button starts a purchase with two looked-up strings.
 */
using System;
using Branoza.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using StringTable = Resources.StringTable;
namespace branoza.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UpgradePage : ContentPage
	{
		public UpgradePage()
		{
			InitializeComponent();
			// ApplyTexts must follow InitializeComponent, because the named controls exist only
			// after the XAML loads.
			ApplyTexts();
			// Both conditions must hold; otherwise the XAML colors stay.
			if (Device.RuntimePlatform == StringTable.GetString2(808) && Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Dark)
			{
				BackgroundColor = Xamarin.Forms.Color.Black;
				featureTable.BackgroundColor = Xamarin.Forms.Color.Black;
			}
		}
		private void ApplyTexts()
		{
			upgradeButton.Text = StringTable.GetString2(8994);
			// The string is parsed with the same converter XAML uses for FontAttributes.
			upgradeButton.FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString(StringTable.GetString2(2202));
			// The indexer throws if the resource key is absent.
			upgradeButton.BackgroundColor = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources[StringTable.GetString2(202)];
			primarySection.Title = StringTable.GetString2(9012);
			primaryLabel1.Text = StringTable.GetString2(9032);
			primaryLabel2.Text = StringTable.GetString2(9098);
			primaryLabel3.Text = StringTable.GetString2(9200);
			primaryLabel4.Text = StringTable.GetString2(9254);
			secondarySection.Title = StringTable.GetString2(9316);
			secondaryLabel1.Text = StringTable.GetString2(9330);
			secondaryLabel2.Text = StringTable.GetString2(9472);
			secondaryLabel3.Text = StringTable.GetString2(9716);
			secondaryLabel4.Text = StringTable.GetString2(9976);
			secondaryLabel5.Text = StringTable.GetString2(10240);
		}
		private void OnUpgradeClicked(object sender, EventArgs e)
		{
			// The call's result is neither awaited nor kept, so the handler returns at once.
			DirectoryHelper.PurchaseProductAsync(StringTable.GetString2(708), StringTable.GetString2(742));
		}
	}
}
