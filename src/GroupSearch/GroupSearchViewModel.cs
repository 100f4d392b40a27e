/*
 * Searches groups by a query string and marks each group with whether the current User can be
 * added to it or removed from it. The search is bound to SearchGroupCommand, which passes the
 * command parameter string on to LoadGroups.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using ActiveDirectoryClient;
using branoza.Models;
using Xamarin.Forms;

namespace GroupSearch
{

	internal class GroupSearchViewModel : INotifyPropertyChanged
	{
		public ICommand SearchGroupCommand { get; protected set; }

		public GroupSearchViewModel()
		{
			// The command parameter string becomes the search query q.
			SearchGroupCommand = new Command<string>(SearchGroups);
		}

		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		List<GroupsModel> groups;
		public List<GroupsModel> Groups
		{
			get => groups;
			set
			{
				groups = value;
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(Groups)));
			}
		}

		UserModel user;
		public UserModel User
		{
			get => user;
			set
			{
				user = value;
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(User)));
			}
		}

		bool noRecords;
		public bool HasNoRecords
		{
			get => noRecords;
			set
			{
				noRecords = value;
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(HasNoRecords)));
			}
		}

		public void SearchGroups(string q)
		{
			LoadGroups(q);
		}

		public void LoadGroups(string q)
		{
			// User must be set before this runs, because User.DistinguishedName is read whenever a
			// returned group has members.
			var list = DirectoryService.GetGroups(q);
			foreach (var item in list)
			{
				// Membership is decided by exact string equality between the group's Member
				// entries and the user's distinguished name.
				if (item.Member != null && item.Member.Count > 0)
				{
					var exists = item.Member.Any(a => a == User.DistinguishedName);
					item.AllowToAdd = !exists;
					item.AllowToDelete = exists;
				}
				else
				{
					// A group with a null or empty Member list cannot contain the user, so it can
					// only be added.
					item.AllowToAdd = true;
					item.AllowToDelete = false;
				}

			}
			Groups = list;
			// HasNoRecords is computed after Groups is assigned, and it treats a null list as
			// empty.
			HasNoRecords = Groups == null || Groups.Count == 0;
		}
	}
}
