/*
 * Drives a user search screen: the search command resets paging and result state, then runs a
 * directory search on a background task and publishes the results. The Users setter builds the
 * result-count text from TotalCount, so TotalCount has to be set before Users. The loading flags,
 * a loading dialog and an elapsed-time string are updated around the search and raised through
 * PropertyChanged for binding.
 */
using Acr.UserDialogs;
using branoza;
using branoza.Models;
using ActiveDirectoryClient;
using Xamarin.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Input;

namespace UserList
{
    internal class UserListViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged = (a, e) => { };

        List<UserModel> _Users;
        public List<UserModel> Users
        {
            get => _Users;
            set
            {
                _Users = value;
                // Reads TotalCount rather than the new list's size, so callers must set TotalCount
                // first; e.g. a TotalCount of 7 gives "7 Result(s) Found".
                NoOfUserString = TotalCount.ToString() + " Result(s) Found";
                // A count equal to App.MaxPageSize replaces the text, e.g. with a maximum of 50
                // and 50 users it becomes "Top 50 Results Found".
                if (TotalCount == App.MaxPageSize)
                {
                    NoOfUserString = "Top " + App.MaxPageSize.ToString() + " Results Found";
                }
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Users)));
            }
        }

        /// <summary>
        /// Page number starting at 1; SearchUsers resets it to 1 before each new search.
        /// </summary>
        int _Page = 1;

        public int GetCurrentPage()
        {
            return _Page;
        }

        public void SetCurrentPage(int value)
        {
            _Page = value;
        }

        int _TotalCount;

        public int TotalCount
        {
            get => _TotalCount;
            set
            {
                _TotalCount = value;
            }
        }

        /// <summary>
        /// Backs GetPageOffset and SetPageOffset; SearchUsers resets it to 0.
        /// </summary>
        int _TotalPages;

        public int GetPageOffset()
        {
            return _TotalPages;
        }

        public void SetPageOffset(int value)
        {
            _TotalPages = value;
        }

        string _Time;
        public string Time
        {
            get => _Time;
            set
            {
                _Time = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Time)));
            }
        }

        bool _hasNoUsers;

        public bool HasNoUsers
        {
            get
            {
                return _hasNoUsers; 
            }
            set
            {
                _hasNoUsers = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(HasNoUsers)));
            }
        }

        bool _isLoading;

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsLoading)));
            }
        }

        string noOfUserString = "";

        public string NoOfUserString
        {
            get => noOfUserString;
            set
            {
                noOfUserString = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(NoOfUserString)));
            }
        }
        
        public ICommand SearchCommand
        {
            get;

            protected set;
        }

        public UserListViewModel()
        {
            // The command parameter string is passed on as the search text.
            SearchCommand = new Command<string>(SearchUsers);

            Users = new List<UserModel>();
            // Assigning Users above runs its setter, which writes "0 Result(s) Found"; this clears
            // that text again.
            NoOfUserString = "";
        }

        public void SearchUsers(string SearchString)
        {
            // Clears timing, paging, count and the current list before loading, so the earlier
            // search's results are not shown alongside the new one.
            Time = "";
            SetCurrentPage(1);
            TotalCount = 0;
            SetPageOffset(0);
            Users = new List<UserModel>();
            LoadUsers(SearchString);
        }

        public async void LoadUsers(string SearchString)
        {
            IsLoading = true;
            UserDialogs.Instance.ShowLoading();
            HasNoUsers = false;

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            // Set right after Start, so this holds the near-zero elapsed milliseconds times 1000
            // until the search finishes.
            Time = ((stopWatch.ElapsedMilliseconds) * 1000).ToString();
            // The search runs off the main thread, so the loading dialog shows while it runs.
            List<UserModel> Response = await Task.Run(() => DirectoryService.SearchUsers(SearchString));
            // Must come before the Users assignment, because the Users setter builds its count
            // text from TotalCount.
            TotalCount = Response.Count;
            Users = Response;
            // Flags an empty result once loading ends; it was set false at the start of the load.
            HasNoUsers = Users.Count == 0 ? true : false;
            IsLoading = false;
            UserDialogs.Instance.HideLoading();
            stopWatch.Stop();
            // Formats seconds with up to two decimals, e.g. 1.234 becomes "1.23 S".
            Time = stopWatch.Elapsed.TotalSeconds.ToString("#.##") + " S";
        }

        
    }
}
