using System;
using Xamarin.Forms;
using Resources;
namespace branoza.Views {
    public partial class EditUserPage : ContentPage {
        /// <summary>
        /// The string table is initialized once per type, before any instance looks up control
        /// names or alert texts through it.
        /// </summary>
        static EditUserPage() {
            StringTable.InitializeStatics();
        }
        private TableView tableView;

        private void InitializeComponent() {
            BuildLayout();
        }
        private async void Cancel_Clicked(object sender, EventArgs e) {
            SetModelEmptyIfNull();
            // The alert and the navigation back happen only when the update returns true;
            // otherwise the page stays open.
            if (ActiveDirectoryClient.DirectoryService.UpdateUser(viewModel)) {
                await Application.Current.MainPage.DisplayAlert(StringTable.GetString2(13492), StringTable.GetString2(16944), StringTable.GetString2(11086));
                await ((NavigableElement)this).Navigation.PopAsync();
            }
        }
    }
}
