/*
 * Loader popup view whose layout comes from its compiled XAML.
 */
using Xamarin.Forms.Xaml;

namespace branoza.Views.Popup {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoaderPopup {


		public LoaderPopup() {
			InitializeComponent();
		}

		/// <summary>
		/// Returning false reports the back press as not handled here.
		/// </summary>
		protected override bool OnBackButtonPressed() {
			return false;
		}
	}
}
