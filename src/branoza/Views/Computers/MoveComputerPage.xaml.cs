/*
 * Lets the user move one computer's directory entry to a target chosen from search results. The
 * constructor wraps the computer in a view model with an empty result list and binds it to the
 * page. OnMove calls DirectoryService.Move, then updates the stored distinguished name locally and
 * reruns the search. OnSearch only resets state, emptying the list when the text is cleared.
 */
using branoza.Models;
using branoza.Models.Computers;
using ComputerMove;
using System;
using Xamarin.Forms;

using ImageCircle.Forms.Plugin.Abstractions;
using System.Collections.Generic;

using System.Security.Principal;
using Branoza.Services;
using ActiveDirectoryClient;

namespace branoza.Views.Computers
{
    public partial class MoveComputerPage : ContentPage
    {
        ComputerMoveViewModel VM;
        ComputersTabPage tabpage;

        public MoveComputerPage(ComputerModel computer,ComputersTabPage tabpage)
        {
            InitializeComponent();

            // The black background applies only on Android with the dark theme; other platforms
            // keep the default.
            if (Device.RuntimePlatform == Device.Android && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                BackgroundColor = Color.Black;
            }

            VM = new ComputerMoveViewModel();
            VM.OU = new List<MoveModel>();
            VM.Computer = computer;
            VM.HasNoRecords = false;
            this.tabpage = tabpage;

            this.BindingContext = VM;


        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            this.Title = VM.Computer.Name;
            searchbar.Focus();
            this.tabpage.ShowHideNavigatioPage(false);
        }

        public async void OnMove(object sender, System.EventArgs e)
        {
            try
            {
                // The sender must be a Button whose CommandParameter is a MoveModel; otherwise a
                // null reference exception goes to the catch below.
                var button = (sender as Button);
                var movemodel = button.CommandParameter as MoveModel;

             
                var OldOU = DirectoryHelper.FirstRdnComponent(VM.Computer.DistinguishedName);

                if (DirectoryService.Move(VM.Computer.DistinguishedName, OldOU, movemodel.DistinguishedName, true))
                {
                  // The name is rebuilt from its concatenated parts: with OldOU "CN=PC1" and
                  // target "OU=Lab,DC=corp", it becomes "CN=PC1,OU=Lab,DC=corp".
                  VM.Computer.DistinguishedName = OldOU + "," + movemodel.DistinguishedName;
      
                  VM.SearchOu(searchbar.Text);
                  await Application.Current.MainPage.DisplayAlert(AppResources.title_success, AppResources.txt_moved_success, AppResources.txt_ok);
                }

                  
            }
            catch (Exception error)
            {
                // As an async void handler, this method must catch its own errors, so any failure
                // shows as an alert.
                await Application.Current.MainPage.DisplayAlert(AppResources.title_error, error.Message, AppResources.txt_ok);
            }
        }
        void OnSearch(object sender, System.EventArgs e)
        {
            var searchBar = (SearchBar)sender;
            VM.HasNoRecords = false;

            // Non-empty text leaves the current list untouched here.
            if (String.IsNullOrEmpty(searchBar.Text))
            {
                VM.OU = new List<MoveModel>();
            }

        }
    }
}
