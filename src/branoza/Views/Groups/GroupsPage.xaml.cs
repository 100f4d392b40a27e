/*
 * Drives a group search screen whose results list and no-records flag live in a
 * GroupSearchViewModel used as the binding context. Searches run on the search bar's text when the
 * page reappears and when a pushed GroupTabPage disappears, while emptying the text only clears
 * the list. Selecting a group with a DistinguishedName opens its GroupTabPage.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using branoza.Models.Groups;
using GroupSearch2;
using Xamarin.Forms;

namespace branoza.Views.Groups
{
	public partial class GroupsPage : ContentPage
	{
		private GroupSearchViewModel pageModel;

		public GroupsPage()
		{
			InitializeComponent();
			// Only iOS in dark theme gets a black background; otherwise the XAML default stays.
			if (Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == OSAppTheme.Dark)
			{
				BackgroundColor = Color.Black;
			}
			pageModel = new GroupSearchViewModel();
			pageModel.Groups = new List<GroupModel>();
			BindingContext = pageModel;
			pageModel.HasNoRecords = false;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Replacing the selection with a fresh object lets a second tap on the same group
			// raise SelectedItemChanged again, since it fires only on change.
			groupsList.SelectedItem = new GroupModel();
			if (!string.IsNullOrEmpty(searchBar.Text))
			{
				UserDialogs.Instance.ShowLoading(null, null);
				pageModel.RunSearch(searchBar.Text);
				UserDialogs.Instance.HideLoading();
			}
		}

		private async void OnGroupSelected(object a, SelectedItemChangedEventArgs e)
		{
			GroupModel groupModel = e.SelectedItem as GroupModel;
			if (groupModel != null && groupModel.DistinguishedName != null)
			{
				GroupTabPage groupTabPage = new GroupTabPage(groupModel);
				// Re-fetches results once the detail page leaves the screen.
				groupTabPage.Disappearing += OnGroupTabPageDisappearing;
				await Navigation.PushAsync(groupTabPage);
			}
		}

		private void OnGroupTabPageDisappearing(object a, EventArgs e)
		{
			UserDialogs.Instance.ShowLoading(null, null);
			pageModel.RunSearch(searchBar.Text);
			UserDialogs.Instance.HideLoading();
		}

		private void OnSearchTextChanged(object a, EventArgs e)
		{
			// This local hides the searchBar field, so the sender's text is read.
			SearchBar searchBar = (SearchBar)a;
			pageModel.HasNoRecords = false;
			if (string.IsNullOrEmpty(searchBar.Text))
			{
				pageModel.Groups = new List<GroupModel>();
			}
		}

		private async void OnCreateClicked(object a, EventArgs e)
		{
			await Navigation.PushAsync(new CreateGroupPage(null));
		}
	}
}
