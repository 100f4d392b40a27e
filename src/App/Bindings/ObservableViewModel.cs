/*
 * Holds a visibility flag and a text value, and reports each assignment through a privately held
 * change handler. Handlers are added and removed with compare-and-swap loops rather than a lock.
 * The constructor seeds the handler with an empty delegate so both setters can invoke it directly.
 */
using System;
using System.Threading;
using Xamarin.Forms.Xaml;

namespace branoza.Bindings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    class ObservableViewModel
    {
        private System.ComponentModel.PropertyChangedEventHandler private_event_handler;

        public void AddPropertyChanged(System.ComponentModel.PropertyChangedEventHandler handler)
        {
            System.ComponentModel.PropertyChangedEventHandler seen = private_event_handler;
            System.ComponentModel.PropertyChangedEventHandler expected;
            do
            {
                expected = seen;
                // Builds the new list from the snapshot; the swap below succeeds only if the field
                // still holds that snapshot, otherwise the loop retries with the freshly seen
                // value so concurrent adds are not lost.
                var updated = (System.ComponentModel.PropertyChangedEventHandler)Delegate.Combine(expected, handler);
                seen = Interlocked.CompareExchange(ref private_event_handler, updated, expected);
            } while (seen != expected);
        }

        public void RemovePropertyChanged(System.ComponentModel.PropertyChangedEventHandler handler)
        {
            System.ComponentModel.PropertyChangedEventHandler seen = private_event_handler;
            System.ComponentModel.PropertyChangedEventHandler expected;
            do
            {
                expected = seen;
                // If the handler is not in the list, Delegate.Remove returns it unchanged and the
                // swap still completes.
                var updated = (System.ComponentModel.PropertyChangedEventHandler)Delegate.Remove(expected, handler);
                seen = Interlocked.CompareExchange(ref private_event_handler, updated, expected);
            } while (seen != expected);
        }

        static ObservableViewModel()
        {
            Resources.StringTable.InitializeStatics();
        }

        public ObservableViewModel()
        {
            Resources.StringTable.InitializeModule();
            Bootstrap.Bootstrapper.Run();
            // The no-op delegate keeps the field non-null, so the setter invocations need no null
            // check.
            private_event_handler = (object sender, System.ComponentModel.PropertyChangedEventArgs e) => { };

            _text = @"";
        }

        private bool _isVisible = false;
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                }
                // Runs even when the value is unchanged, so every assignment notifies; the
                // property name comes from the string table.
                private_event_handler(this, new System.ComponentModel.PropertyChangedEventArgs(Resources.StringTable.GetString2(906)));
            }
        }

        private string _text;
        public string Text
        {
            get { return _text; }
            set
            {
                if (_text != value)
                {
                    _text = value;
                }
                private_event_handler(this, new System.ComponentModel.PropertyChangedEventArgs(Resources.StringTable.GetString2(928)));
            }
        }
    }
}
