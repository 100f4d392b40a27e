/*
 * Holds one organizational unit's detail model for binding. Assigning Detail raises
 * PropertyChanged, and the empty default handler lets that happen with no subscribers.
 */
using System.ComponentModel;
using branoza.Models.OrganizationalUnit;

namespace branoza.ViewModels
{
    class OuDetailViewModel : INotifyPropertyChanged
    {

        #region NotificationHandler
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };
        #endregion
        #region Properties
        private OUDetailModel detail;
        public OUDetailModel Detail
        {
            get
            {
                return detail;
            }
            set
            {
                detail = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Detail)));
            }
        }
        #endregion
    }
}
