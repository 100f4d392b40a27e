/*
 * Wraps a single GroupDetailModel for binding and notifies only when the whole model is replaced;
 * changes made inside the model are not reported here.
 */
using System.ComponentModel;
using branoza.Models.Groups;

namespace GroupDetails
{
    internal class GroupDetailViewModel : INotifyPropertyChanged
    {
        private GroupDetailModel _detail;
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public GroupDetailModel Detail
        {
            get { return _detail; }
            set
            {
                _detail = value; 
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Detail)));
            }
        }
    }
}
