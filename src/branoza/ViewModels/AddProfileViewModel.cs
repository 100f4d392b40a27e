using branoza.Models;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using Xamarin.Essentials;

namespace branoza.ViewModels
{
    public class AddProfileViewModel
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// Async void, so callers cannot await it; TheProfiles can still be the empty list when
        /// this returns. A missing key leaves the current list, and errors are swallowed.
        /// </summary>
        public async void getProfiles()
        {
            try
            {
                var props = await SecureStorage.GetAsync("AddProfiles");

                if (props != null)
                {
                    var profiles = JsonConvert.DeserializeObject<ObservableCollection<ProfileModel>>(props);
                    // Sets the field, not TheProfiles, so no PropertyChanged is raised for the
                    // loaded list.
                    this.profiles = profiles;
                }                
            }
            catch (Exception)
            {

            }                      
        }

        /// <summary>
        /// Async void with swallowed errors, so a failed write is never reported to the caller.
        /// </summary>
        public async void saveProfiles()
        {
            var props = JsonConvert.SerializeObject(TheProfiles);
            try
            {               
                await SecureStorage.SetAsync("AddProfiles", props);
            }
            catch (Exception)
            {                
                
            }
        }

        private ObservableCollection<ProfileModel> profiles;
        public ObservableCollection<ProfileModel> TheProfiles
        {
            get { return profiles; }
            set
            {
                profiles = value;
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(TheProfiles)));
            }
        }

        public AddProfileViewModel()
        {
            // Starts with an empty list so saving before any load writes an empty array instead of
            // null.
            profiles = new ObservableCollection<ProfileModel>();
        }
    }
}
