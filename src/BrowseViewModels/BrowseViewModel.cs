/*
 * Holds the state behind a directory browse screen and raises PropertyChanged for each bound
 * property it sets. A search resets the page number, page size, total and timing, then loads
 * results through DirectoryBrowser. Outside debug mode the whole list comes from GetBrowseList; in
 * debug mode a page from GetBrowsePage is appended to the current list. After each load BrowseData
 * is assigned a new list, and the record count text, empty flag, loading flag and elapsed time are
 * updated. BaseSchema and FilterSelected are read by every load, so they need to be set before a
 * search runs.
 */
using branoza.Models.Browse;
using branoza.DirectoryBrowsing;
using Configuration;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace BrowseViewModels
{
	internal class BrowseViewModel: INotifyPropertyChanged
	{
		private List<BrowseModel> browseData;
		/// <summary>
		/// Starts with an empty delegate, so the setters can invoke PropertyChanged with no null
		/// check even when nothing is subscribed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = delegate { };
		private int page;
		private int totalCount;
		/// <summary>
		/// Backs GetPageSize and SetPageSize; ExecuteSearch resets it to 0 and the debug-mode load
		/// passes it to GetBrowsePage.
		/// </summary>
		private int previousPage;
		private List<BrowsePathModel> path;
        private bool isLoading = false;
		private bool noRecords;
		private string baseSchema;
		private string time;
		private string noOfRecordString;
		public ICommand SearchCommand { get; protected set; }
        public BrowseViewModel()
        {
            page = 1;
            
            SearchCommand = new Command<string>(ExecuteSearch);

            BrowseData = new List<BrowseModel>();
        }
         /// <summary>
         /// Sets the count text without the capped-message case, and clears it when BrowseData is
         /// null or empty.
         /// </summary>
         void ObservableData_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
			
            if (BrowseData != null && BrowseData.Count > 0)
            {


                NoOfRecordString =BrowseData.Count.ToString() + " out of " + TotalCount.ToString() +" ITEM(S)" ;
            }
            else {
                NoOfRecordString = "";
            }
        }



		public List<BrowseModel>BrowseData {
			get {
				return browseData;
			}
			set {
				browseData = value;
				// Reads the new list's Count, so the value must not be null, and TotalCount should
				// be set first; for example, 25 items with a total of 25 give "25 out of 25
				// ITEMS".
				NoOfRecordString = BrowseData.Count.ToString() + " out of " + TotalCount.ToString() + " ITEMS";

				// A total of exactly 1000 replaces the text with a message built from
				// App.MaxPageSize.
				if(TotalCount == 1000)
				{
					NoOfRecordString = "Viewing first " + branoza.App.MaxPageSize + " Of more than 1000 ITEMS";
                }

				PropertyChanged (this, new PropertyChangedEventArgs (nameof (BrowseData)));
			}
		}

		public int GetPageNumber()
		{
			return page;
		}
		public void SetPageNumber(int value)
		{
			page = value;
		}
		/// <summary>
		/// Raises no PropertyChanged; its value reaches the view only through the count text built
		/// in the BrowseData setter.
		/// </summary>
		public int TotalCount{
			get {
				return totalCount;
			}
			set {
				totalCount = value;

			}
		}
		public int GetPageSize()
		{
			return previousPage;
		}
		public void SetPageSize(int value)
		{
			previousPage = value;
		}
		public  List<BrowsePathModel> Path{
			get {
				return path;
			}
			set{
				path = value;
				PropertyChanged (this, new PropertyChangedEventArgs (nameof (Path)));
			}
		}
		public bool IsLoading {
			get { return isLoading; } set {
				isLoading = value;
				PropertyChanged (this, new PropertyChangedEventArgs (nameof (IsLoading)));
			}
		}
		public bool HasNoRecords {
			get { return noRecords; } set {
				noRecords = value;
				PropertyChanged (this, new PropertyChangedEventArgs (nameof (HasNoRecords)));
			}
		}
		public string BaseSchema {
			get { return baseSchema; } set {
				baseSchema = value;
				PropertyChanged (this, new PropertyChangedEventArgs (nameof (BaseSchema)));
			}
		}
		public string Time{
			get {
				return time;
			}
			set {
				time = value;
				PropertyChanged (this, new PropertyChangedEventArgs (nameof (Time)));
			}
		}
		public string NoOfRecordString {
			get {
				return noOfRecordString;
			}
			set {
				noOfRecordString = value;
				PropertyChanged (this, new PropertyChangedEventArgs (nameof (NoOfRecordString)));
			}
        }
        int filterSelected;
		public int FilterSelected
		{
			get { return filterSelected; }
			set { filterSelected = value; PropertyChanged(this, new PropertyChangedEventArgs(nameof(FilterSelected))); }
		}
        string searchPlaceHolder;
		public string SearchPlaceHolder
		{
			get { return searchPlaceHolder; }
			set { searchPlaceHolder = value;PropertyChanged(this, new PropertyChangedEventArgs(nameof(SearchPlaceHolder))); }
        }
		/// <summary>
		/// Resets the paging state before loading, so a new search always starts at page 1 with a
		/// zero total.
		/// </summary>
		public void ExecuteSearch(string searchText)
		{
			Time = "";
			SetPageNumber(1);

			TotalCount = 0;
			SetPageSize(0);

			// Going through the setter also resets the count text to "0 out of 0 ITEMS".
			BrowseData = new List<BrowseModel>();

			LoadBrowseData(searchText);
		}
		 public void LoadBrowseData(string searchText)
        {
            IsLoading = true;
            HasNoRecords = false;
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            Time = (stopwatch.ElapsedMilliseconds * 1000).ToString();


            // Debug mode decides whether the full list is fetched at once or one page is added to
            // what is already loaded.
            if (!AppConfig.IsDebugMode)
            {
                var browsedtrydata = DirectoryBrowser.GetBrowseList(searchText, BaseSchema, FilterSelected);
                TotalCount = browsedtrydata.Count;
                BrowseData = browsedtrydata;
                List<BrowseModel> temp = new List<BrowseModel>(BrowseData);
                BrowseData = temp;
                HasNoRecords = BrowseData.Count == 0 ? true : false;
                IsLoading = false;
                stopwatch.Stop();
                // Formats to at most six decimals; for example, 0.0123456 seconds becomes
                // "0.012346sec".
                Time = stopwatch.Elapsed.TotalSeconds.ToString("0.######") + "sec";
            }
            else
            {
                var browsedata = DirectoryBrowser.GetBrowsePage(searchText, BaseSchema, FilterSelected, GetPageNumber(), TotalCount, GetPageSize());
                TotalCount = browsedata.TotalCount;
                // AddRange changes the existing list without any notification; assigning the copy
                // on the next lines raises PropertyChanged for BrowseData.
                this.BrowseData.AddRange(browsedata.Browses);
                List<BrowseModel> temp = new List<BrowseModel>(this.BrowseData);
                BrowseData = temp;

                HasNoRecords = BrowseData.Count == 0 ? true : false;
                IsLoading = false;
                stopwatch.Stop();
                Time = "in " + stopwatch.Elapsed.TotalSeconds.ToString("0.######");
            }
        }

    }
}
