/*
 * Holds one computer's detail record and an enabled flag for a bound view. Each setter stores the
 * new value and then raises PropertyChanged under the property's name, so bound controls re-read
 * it.
 */
using System.ComponentModel;
using branoza.Models.Computers;

namespace ComputerDetail
{
    internal class ComputerDetailViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The event starts with an empty handler, so the setters can raise it without a null check
        /// even before any view subscribes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        #region Binding Properties

        ComputerDetailModel _detail;

        public ComputerDetailModel Detail
        {
            get => _detail;
            // Notification fires on every assignment, even when the same value is assigned again.
            set
            {
                _detail = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Detail)));
            }
        }

        bool _isEnabled;

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsEnabled)));
            }
        }
        #endregion
    }
}
