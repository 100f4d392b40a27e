/*
 * Holds one group's detail fields for data binding: text values for name, type, scope,
 * description, email, ManagedBy, timestamps, member count and canonical name, plus an image. Every
 * property except IsDeleted is backed by a private field. Each of those setters stores the new
 * value and then raises PropertyChanged with its own name, so a bound view rereads it. The event
 * fires on every assignment, even when the new value equals the old one. IsDeleted is an
 * auto-property, so changing it notifies no listener.
 */
using Xamarin.Forms;

namespace branoza.Models.Groups
{
    /// <summary>
    /// Implements INotifyPropertyChanged so Xamarin.Forms bindings can subscribe to
    /// PropertyChanged. There is no constructor, so every field starts null until a caller assigns
    /// it.
    /// </summary>
    public class GroupDetailModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Starting with an empty delegate lets the setters invoke PropertyChanged directly without
        /// a null check. With no subscribers the call does nothing instead of throwing
        /// NullReferenceException. Without this initializer, any assignment made while nothing is
        /// bound would throw.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged = delegate { };

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                // The field is assigned before the event is raised, so a handler that reads Name
                // back sees the new value. nameof keeps the event string in step if the property
                // is renamed.
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Name)));
            }
        }

        /// <summary>
        /// Unlike the other properties this one raises no PropertyChanged, so a view bound to
        /// IsDeleted keeps its old value when it changes.
        /// </summary>
        public bool IsDeleted { get; set; }

        private string _groupType;
        public string GroupType
        {
            get
            {
                return _groupType;
            }
            set
            {
                _groupType = value;
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(GroupType)));
            }
        }

        private string _groupScope;
        public string GroupScope
        {
            get
            {
                return _groupScope;
            }
            set
            {
                _groupScope = value;
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(GroupScope)));
            }
        }

        private string _distinguishedName;
        public string DistinguishedName
        {
            get
            {
                return _distinguishedName;
            }
            set
            {
                _distinguishedName = value;
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(DistinguishedName)));
            }
        }

        private string _description;
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Description)));
            }
        }

        private string _email;
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Email)));
            }
        }

        private string _managedBy;
        public string ManagedBy
        {
            get
            {
                return _managedBy;
            }
            set
            {
                _managedBy = value;
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(ManagedBy)));
            }
        }

        /// <summary>
        /// WhenChanged and WhenCreated are kept as text. The model does no date parsing or
        /// formatting, so the caller decides the format shown.
        /// </summary>
        private string _whenChanged;
        public string WhenChanged
        {
            get
            {
                return _whenChanged;
            }
            set
            {
                _whenChanged = value;
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(WhenChanged)));
            }
        }


        private string _whenCreated;
        public string WhenCreated
        {
            get
            {
                return _whenCreated;
            }
            set
            {
                _whenCreated = value;
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(WhenCreated)));
            }
        }




        /// <summary>
        /// The six SecurityGroup and DistributionGroup properties are independent strings. Nothing
        /// here keeps them consistent with each other or with GroupType and GroupScope, so whoever
        /// fills the model must set them together.
        /// </summary>
        private string _SecurityGroupDomainLocal;
        public string SecurityGroupDomainLocal
        {
            get
            {
                return _SecurityGroupDomainLocal;
            }
            set
            {
                _SecurityGroupDomainLocal = value;
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(SecurityGroupDomainLocal)));
            }
        }


        private string _SecurityGroupGlobal;
        public string SecurityGroupGlobal
        {
            get
            {
                return _SecurityGroupGlobal;
            }
            set
            {
                _SecurityGroupGlobal = value;
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(SecurityGroupGlobal)));
            }
        }


        private string _SecurityGroupUniversal;
        public string SecurityGroupUniversal
        {
            get
            {
                return _SecurityGroupUniversal;
            }
            set
            {
                _SecurityGroupUniversal = value;
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(SecurityGroupUniversal)));
            }
        }


        private string _DistributionGroupDomainLocal;
        public string DistributionGroupDomainLocal
        {
            get
            {
                return _DistributionGroupDomainLocal;
            }
            set
            {
                _DistributionGroupDomainLocal = value;
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(DistributionGroupDomainLocal)));
            }
        }

        private string _DistributionGroupGlobal;
        public string DistributionGroupGlobal
        {
            get
            {
                return _DistributionGroupGlobal;
            }
            set
            {
                _DistributionGroupGlobal = value;
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(DistributionGroupGlobal)));
            }
        }


        private string _DistributionGroupUniversal;
        public string DistributionGroupUniversal
        {
            get
            {
                return _DistributionGroupUniversal;
            }
            set
            {
                _DistributionGroupUniversal = value;
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(DistributionGroupUniversal)));
            }
        }


        /// <summary>
        /// NoOfMembers is a string, not a number. It holds whatever text the caller supplies and
        /// can't be compared or summed numerically without parsing.
        /// </summary>
        private string _NoOfMembers;
        public string NoOfMembers
        {
            get
            {
                return _NoOfMembers;
            }
            set
            {
                _NoOfMembers = value;
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(NoOfMembers)));
            }
        }


        private string _CanonicalName;
        public string CanonicalName
        {
            get
            {
                return _CanonicalName;
            }
            set
            {
                _CanonicalName = value;
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(CanonicalName)));
            }
        }

        /// <summary>
        /// Holds a Xamarin.Forms ImageSource for display. It is set independently of GroupType, so
        /// changing GroupType doesn't swap the image.
        /// </summary>
        private ImageSource _GroupTypeImage;
        public ImageSource GroupTypeImage
        {
            get
            {
                return _GroupTypeImage;
            }
            set
            {
                _GroupTypeImage = value;
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(GroupTypeImage)));
            }
        }
    }
}
