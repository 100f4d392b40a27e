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
            // Discards the edits: the page closes without writing the form to the directory.
            await ((NavigableElement)this).Navigation.PopAsync();
        }
    }
}
