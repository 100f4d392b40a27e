// Stand-in for SegmentedControl.FormsPlugin (not served by any registry): a row of options of
// which one is selected. A phone renderer would draw it; here it holds the selection and raises
// ValueChanged when SelectedSegment changes.
using Xamarin.Forms;

namespace SegmentedControl.FormsPlugin.Abstractions
{
    public class ValueChangedEventArgs : EventArgs
    {
        public int NewValue { get; set; }
    }

    public class SegmentedControlOption : View
    {
        public string Text { get; set; }
    }

    public class SegmentedControl : View
    {
        public static readonly BindableProperty SelectedSegmentProperty = BindableProperty.Create(
            nameof(SelectedSegment), typeof(int), typeof(SegmentedControl), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SegmentedControl)b).ValueChanged?.Invoke(b, new ValueChangedEventArgs { NewValue = (int)n }));

        public int SelectedSegment
        {
            get => (int)GetValue(SelectedSegmentProperty);
            set => SetValue(SelectedSegmentProperty, value);
        }

        public Color TintColor { get; set; }
        public Color SelectedTextColor { get; set; }
        public IList<SegmentedControlOption> Children { get; } = new List<SegmentedControlOption>();

        public event EventHandler<ValueChangedEventArgs> ValueChanged;
    }
}
