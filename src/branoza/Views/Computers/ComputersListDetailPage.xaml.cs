/*
 * Shows the details of one directory computer account and lets the user enable or disable it,
 * delete it or move it. The constructor loads a default menu and hides the action controls. Each
 * OnAppearing reads the details again from LdapComputerService by SamAccountName, then fills the
 * labels, the switch and the grouped list, and shows the actions only when the details allow them.
 * The changeActiveDirectory flag makes the switch handler write UserAccountControl only for
 * toggles made by the user. Delete, from its button or the action sheet, removes the entry by
 * distinguished name and returns through the tab page, while Move pushes MoveComputerPage.
 */
using System;
using ComputerDetail;
using ActiveDirectoryClient;
using System.Collections.ObjectModel;
using branoza.Models.Computers;
using Branoza.Services;
using ComputerDirectory;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Configuration;

namespace branoza.Views.Computers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComputersListDetailPage : ContentPage
    {
        /// <summary>
        /// Owning tab page, used to show or hide its navigation bar and to go back after a delete.
        /// </summary>
        ComputersTabPage tabpage;
        ComputerModel computer;
        /// <summary>
        /// Holds the Detail loaded by the last OnAppearing, which the delete, toggle and action
        /// sheet handlers all read, so they rely on that call having run.
        /// </summary>
        ComputerDetailViewModel viewModel;
        ComputerDetailListList Menu;
        /// <summary>
        /// While true, Toggled events from inAccount are ignored.
        /// </summary>
        bool changeActiveDirectory;
        /// <summary>
        /// Replaced as a whole by the menu's collection rather than changed in place.
        /// </summary>
        public ObservableCollection<ComputerDetailListList> listMenu { get; set; }

        public ComputersListDetailPage(ComputerModel computer, ComputersTabPage tabpage)
        {
            
            InitializeComponent();
            listMenu = new ObservableCollection<ComputerDetailListList>();
            changeActiveDirectory = true;
            if (Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                BackgroundColor = Color.Black;
            }
            Menu = new ComputerDetailListList();
            // Fills the menu without computer details, so the list has items before OnAppearing
            // loads the real ones.
            Menu.setMenuItems();
            listMenu = Menu.MenuItems;
            this.computer = computer;
            this.tabpage = tabpage;
            viewModel = new ComputerDetailViewModel();
            BindingContext = this;
            lstView.ItemsSource = listMenu;
            // Actions stay hidden and disabled until OnAppearing reads ShowActionOption from the
            // details.
            stackMenuAction.IsVisible = false;
            computeractions.IsEnabled = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            NavigationPage.SetHasNavigationBar(this, false);
            // Paired with OnMove, which passes false and turns on this page's own bar, so
            // returning here swaps the bars back.
            tabpage.ShowHideNavigatioPage(true);
            changeActiveDirectory = true;
            inAccount.Toggled -= AccountIsEnableOrDisable;
            // Fetched on every appearance, so returning from MoveComputerPage shows current data.
            var t = LdapComputerService.GetComputerDetails(computer.SamAccountName);
            viewModel.Detail = t;
            // The switch handler is detached while the state is read so that setting IsToggled
            // below is not taken as a user change; changeActiveDirectory is true from the start to
            // the end of OnAppearing, on every appearance, for the same reason.
            viewModel.IsEnabled = DirectoryHelper.HasFlagAtOffset2(viewModel.Detail.UserAccountControlBinary);
            inAccount.Toggled += AccountIsEnableOrDisable;            
            imgIcon.Source = t.ComputerTypeImage;
            lblName.Text = t.Name;
            lblDCType.Text = t.DCType;
            lblCn.Text = t.CanonicalName;
            imgAccountEnableOrDisable.Source = t.AccountIsEnabledDisabled;
            inAccount.IsToggled = viewModel.IsEnabled;
            stackMenuAction.IsVisible = t.ShowActionOption;
            computeractions.IsEnabled = t.ShowActionOption;
            setListMenu(); 
            lstView.IsVisible = true;
            lstView.SelectedItem = new ComputerDetailList();
            changeActiveDirectory = false;
        }

        private void setListMenu()
        {
            // A second lookup. Its DistinguishedName is copied into computer so the model later
            // handed to MoveComputerPage carries the current value.
            var param = LdapComputerService.GetComputerDetails(computer.SamAccountName);
            computer.DistinguishedName = param.DistinguishedName;
            Menu.setMenuItems(param);
            listMenu = Menu.MenuItems;
            BindingContext = this;
            // Gives each row of all sections a fixed 100 units, plus one more for the footer,
            // because the list sits inside a ScrollView; 5 rows give a height of 600.
            lstView.HeightRequest = (100) * (listMenu.Sum(section => section.Count) + 1);
            lstView.ItemsSource = listMenu;            
        }

        async void OnDelete(object sender, EventArgs e)
        {
            // Only the "Delete" button yields true; "No" leaves everything unchanged.
            if (await Application.Current.MainPage.DisplayAlert("Delete Computer", "Are you sure to delete "+ viewModel.Detail.Name, "Delete", "No" ))
            {
                // Any result other than true is reported as access denied.
                if (DirectoryService.Delete(viewModel.Detail.DistinguishedName) != true)
                {
                    await Application.Current.MainPage.DisplayAlert("Access Denied", "Access is Denied", "OK");
                }
                else
                {
                    // Marks the loaded detail as deleted before leaving through the tab page.
                    viewModel.Detail.IsDeleted = true;
                    tabpage.GoBack();
                   
                }
            }
        }

        void AccountIsEnableOrDisable(object sender, ToggledEventArgs e)
        {
            if (changeActiveDirectory)
                return;
            // UserAccountControl must hold a decimal integer, since int.Parse throws otherwise.
            string accountIsAble = string.Empty;
            if (e.Value)
            {
                // Enabling clears the bit 2 of UserAccountControl and disabling sets it, whatever
                // its state; e.g. 4098 becomes 4096 when enabled.
                accountIsAble = (int.Parse(viewModel.Detail.UserAccountControl) & ~2).ToString();
            }
            else
            {
                accountIsAble = (int.Parse(viewModel.Detail.UserAccountControl) | 2).ToString();
            }
            // The cached UserAccountControl is updated only when this write succeeds, so the next
            // toggle starts from the last value the directory accepted.
            if (DirectoryHelper.ReplaceAttribute(AppConfig.GetText34(), accountIsAble,
                2, viewModel.Detail.DistinguishedName))
            {
                Application.Current.MainPage.DisplayAlert("Active Directory - Account is Updated", "Computer account is Updated on Active Directory. Property:User account control", "OK");
                viewModel.Detail.UserAccountControl = accountIsAble;
            }
            
        }

        async void OnMove(object sender, EventArgs e)
        {
            // Hides the tab page's bar and shows this page's, so the pushed page has its own back
            // navigation.
            tabpage.ShowHideNavigatioPage(false);
            NavigationPage.SetHasNavigationBar(this, true);
            await Navigation.PushAsync(new MoveComputerPage(computer, tabpage));
        }

        async void ShowActionSheet(object sender, EventArgs e)
        {
            try
            {
                // The returned button text picks the branch, and a result matching none of the
                // three names does nothing.
                var action = await DisplayActionSheet("What do you want to do?", "Cancel", "Delete", "Move");

                if (action == "Cancel")
                {
                    return;
                }
                if (action == "Delete")
                {
                    if (await Application.Current.MainPage.DisplayAlert("Delete Computer", "Are you sure to delete " + viewModel.Detail.Name, "Delete", "No"))
                    {
                        if (DirectoryService.Delete(viewModel.Detail.DistinguishedName) != true)
                        {
                            await Application.Current.MainPage.DisplayAlert("Access Denied", "Access is Denied", "OK");
                        }
                        else
                        {
                            viewModel.Detail.IsDeleted = true;
                            tabpage.GoBack(); 
                        }
                    }
                }
                else if (action == "Move")
                {
                    tabpage.ShowHideNavigatioPage(false);
                    NavigationPage.SetHasNavigationBar(this, true);
                    await Navigation.PushAsync(new MoveComputerPage(computer, tabpage));
                }
               
            }
            catch (Exception ex)
            {
                // Any exception from the directory calls or navigation in the try is shown as an
                // alert instead of escaping this async void handler.
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
        }
    }
}
