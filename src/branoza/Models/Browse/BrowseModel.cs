/*
 * Defines plain data shapes for browse entries, add actions and path segments, plus a response
 * wrapper that notifies bindings. BrowseModelResponse holds the entry list and a total count, and
 * raises PropertyChanged each time either property is assigned, so views bound to it can refresh.
 */
using branoza.Views.Browse;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace branoza.Models.Browse
{
    public class BrowseAddModel
    {
        public string Name { get; set; }
        public string Action { get; set; }
        public string Image { get; set; }
    }

    public class BrowseModel
    {
        public string Name { get; set; }
        public string SamAccountName { get; set; }
        public string DistinguishedName { get; set; }
        public Xamarin.Forms.ImageSource Type { get; set; }
        public string Subtitle { get; set; }
        public string ObjectClass { get; set; }
        public string CanonicalName { get; set; }
        public Xamarin.Forms.ImageSource AccountIsLockedUnlocked { get; set; }
    }

    public class BrowsePathModel
    {
        public string Name { get; set; }
        public int index { get; set; }
    }

    public class BrowseModelResponse : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as a no-op delegate so the setters can raise it without a null check, even before
        /// any subscriber attaches.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        List<BrowseModel> _Browses;

        /// <summary>
        /// Only assigning a new list raises the notification; adding to or removing from the
        /// existing List&lt;T&gt; raises nothing, so a refresh needs a replacement list.
        /// </summary>
        public List<BrowseModel> Browses
        {
            get => _Browses;
            set
            {
                _Browses = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Browses)));
            }
        }

        int _TotalCount;
        public BrowseModelResponse()
        {
            // Starts empty rather than null, so readers can enumerate it at once.
            Browses = new List<BrowseModel>();
        }
        /// <summary>
        /// Stored on its own; nothing here keeps it equal to Browses.Count.
        /// </summary>
        public int TotalCount
        {
            get => _TotalCount;
            set
            {
                _TotalCount = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(TotalCount)));
            }
        }
    }
}
