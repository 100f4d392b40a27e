using branoza.Models;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using Xamarin.Essentials;

namespace branoza.ViewModels
{
    public class AddProfileViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// Async void, so callers cannot await it; TheProfiles can still be the empty list when
        /// this returns. A missing key leaves the current list, and errors are swallowed. A loaded
        /// list is announced, so a view bound to TheProfiles shows it.
        /// </summary>
        public async void getProfiles()
        {
            try
            {
                var props = await SecureStorage.GetAsync("AddProfiles");

                if (props != null)
                {
                    var profiles = JsonConvert.DeserializeObject<ObservableCollection<ProfileModel>>(props);
                    this.TheProfiles = profiles;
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
