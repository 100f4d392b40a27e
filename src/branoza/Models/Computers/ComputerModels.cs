/*
 * Holds computer records in two shapes: ComputerDetailModel for one computer's full attribute set
 * and display flags, and ComputerModel for a lighter list entry. Both carry values mostly as
 * strings, with Xamarin.Forms ImageSource properties holding images for the view, and neither
 * contains logic.
 */
using System;
using System.ComponentModel;

namespace branoza.Models.Computers
{
    public class ComputerDetailModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as a no-op delegate, but none of the auto-properties below raise it, so values
        /// changed after a view binds are not pushed to that view.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public string Name { get; set; }
        public string DNSHostName { get; set; }
        public string DistinguishedName { get; set; }
        public string UserAccountControl { get; set; }
        public string UserAccountControlBinary { get; set; }
        public string DCType { get; set; }
        public string Description { get; set; }
        public string OperatingSystem { get; set; }
        public string OperatingSystemVersion { get; set; }
        public string OperatingSystemServicePack { get; set; }
        /// <summary>
        /// Timestamps are kept as strings, so any formatting happens wherever they are filled, and
        /// sorting them compares text rather than time.
        /// </summary>
        public string WhenCreated { get; set; }
        public string WhenChanged { get; set; }
        public string SID { get; set; }
        public string PasswordLastSet { get; set; }
        public string LastLogOff { get; set; }
        public string LastLogOn { get; set; }
        public Xamarin.Forms.ImageSource AccountIsEnabledDisabled { get; set; }
        public string CanonicalName { get; set; }
        public bool ShowActionOption { get; set; }
        public Xamarin.Forms.ImageSource ComputerTypeImage { get; set; }
        public bool IsDeleted { get; set; }
    }

    public class ComputerModel
    {
        public string Name { get; set; }
        public string DistinguishedName { get; set; }
        public string DNSHostName { get; set; }
        public string SamAccountName { get; set; }
        public string CanonicalName { get; set; }
        public Xamarin.Forms.ImageSource AccountIsEnabledDisabled { get; set; }
    }
}
