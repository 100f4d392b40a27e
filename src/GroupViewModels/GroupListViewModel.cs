/*
 * Holds a list of groups for data binding and keeps an empty-list flag in step with it, raising
 * change notifications for both each time the list is replaced.
 */
using System.Collections.Generic;
using System.ComponentModel;
using branoza.Models;

namespace GroupViewModels
{
	internal class GroupListViewModel : INotifyPropertyChanged
	{
		private bool hasNoRecords;

		public GroupListViewModel()
		{
		}

		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		private List<GroupsModel> groups { get; set; }

		public List<GroupsModel> Groups
		{
			get
			{
				return this.groups;
			}
			set
			{
				this.groups = value;
				// A null list and an empty one both give true, and the flag is raised before
				// Groups. Only assigning a new list recomputes it; adding to or removing from the
				// current list does not.
				this.HasNoRecords = (this.Groups == null || this.Groups.Count == 0);
				this.PropertyChanged(this, new PropertyChangedEventArgs("Groups"));
			}
		}

		public bool HasNoRecords
		{
			get
			{
				return this.hasNoRecords;
			}
			set
			{
				this.hasNoRecords = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs("HasNoRecords"));
			}
		}
	}
}
