/*
 * Exposes a list of direct reports, together with a flag saying whether the list is empty.
 */
using System.Collections.Generic;
using System.ComponentModel;
using branoza.Models;

namespace DirectReports
{
	internal class DirectReportsViewModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		List<DirectReportsModel> directreports;
		bool noRecords;

		public List<DirectReportsModel> DirectReports
		{
			get => directreports;
			set
			{
				directreports = value;
				// A null list counts as empty, so HasNoRecords is true both before loading and
				// when a search returns nothing.
				HasNoRecords = DirectReports == null || DirectReports.Count == 0;
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(DirectReports)));
			}
		}

		public bool HasNoRecords
		{
			get => noRecords;
			set
			{
				noRecords = value;
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(HasNoRecords)));
			}
		}


	}
}
