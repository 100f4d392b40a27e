/*
 * Builds the user edit form in code. A single table section holds one text entry cell per bound
 * field, and each cell's label, placeholder and binding path are looked up in the string table.
 * The scrolling table sits above a fixed save button row that calls EditUserClicked. A spellcheck
 * keyboard is added to a fresh page resource dictionary. Lookups check that dictionary first and
 * then the application resources.
 */
using Xamarin.Forms;

namespace branoza.Views
{
    public partial class EditUserPage : ContentPage
    {
        private void BuildLayout()
        {
            var keyboardKey = GetText(664);
            // Replacing Resources discards any dictionary the page already had. The keyboard must
            // be added before the lookup below, which reads it back.
            Resources = new ResourceDictionary();
            Resources.Add(keyboardKey, Keyboard.Create(KeyboardFlags.Spellcheck));

            var defaultKeyboard = (Keyboard)FindStaticResource(keyboardKey);
            // The colour lookup falls through to Application.Current.Resources unless its key
            // matches the keyboard key just added.
            var labelColor = (Color)FindStaticResource(GetText(202));

            var section = new TableSection { Title = GetText(14722) };
            // The first id is the binding path and the second is the label text. Many cells pass
            // the same id for both.
            AddEntryCell(section, 14850, 14872, defaultKeyboard, labelColor);
            AddEntryCell(section, 14896, 14896, defaultKeyboard, labelColor);
            AddEntryCell(section, 14934, 14954, defaultKeyboard, labelColor);
            AddEntryCell(section, 16594, 16620, defaultKeyboard, labelColor);
            AddEntryCell(section, 16648, 16648, defaultKeyboard, labelColor);
            // These cells get a keyboard parsed from a string rather than the spellcheck default.
            // Two ids feed two cells each.
            AddEntryCell(section, 16674, 16674, ParseKeyboard(16674), labelColor);
            AddEntryCell(section, 16688, 16688, ParseKeyboard(16704), labelColor);
            AddEntryCell(section, 16726, 16726, ParseKeyboard(16704), labelColor);
            AddEntryCell(section, 3178, 3178, defaultKeyboard, labelColor);
            AddEntryCell(section, 16740, 16740, defaultKeyboard, labelColor);
            AddEntryCell(section, 16764, 16764, defaultKeyboard, labelColor);
            AddEntryCell(section, 16782, 16782, defaultKeyboard, labelColor);
            AddEntryCell(section, 16798, 16798, defaultKeyboard, labelColor);
            AddEntryCell(section, 16814, 16846, ParseKeyboard(16828), labelColor);
            AddEntryCell(section, 16864, 16864, defaultKeyboard, labelColor);
            AddEntryCell(section, 16876, 16876, defaultKeyboard, labelColor);
            AddEntryCell(section, 16890, 16890, defaultKeyboard, labelColor);
            AddEntryCell(section, 16908, 16908, ParseKeyboard(16828), labelColor);

            // Assigns the tableView field here. HasUnevenRows lets cells size to their content.
            tableView = new TableView
            {
                Intent = TableIntent.Form,
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.White
            };
            tableView.Root.Add(section);

            var formLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = 10
            };
            formLayout.Children.Add(tableView);

            // Only the form scrolls, so the button row below stays visible however many cells
            // there are.
            var scrollView = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                Content = formLayout
            };

            var saveButton = new Button
            {
                BackgroundColor = Color.FromRgb(229, 106, 106),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                Text = GetText(16918)
            };
            // Saving happens only through this handler; BuildLayout itself reads no entries.
            saveButton.Clicked += EditUserClicked;

            var buttonLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(20, 10, 20, 20)
            };
            buttonLayout.Children.Add(saveButton);

            var rootLayout = new StackLayout { Orientation = StackOrientation.Vertical };
            rootLayout.Children.Add(scrollView);
            rootLayout.Children.Add(buttonLayout);

            Content = rootLayout;
        }

        /// <summary>
        /// Label and placeholder share one string. The cell's Text is bound by path against the
        /// binding context it inherits.
        /// </summary>
        private static void AddEntryCell(TableSection section, int bindingPathId, int labelId, Keyboard keyboard, Color labelColor)
        {
            var cell = new EntryCell
            {
                Keyboard = keyboard,
                Label = GetText(labelId),
                Placeholder = GetText(labelId),
                LabelColor = labelColor
            };
            cell.SetBinding(EntryCell.TextProperty, GetText(bindingPathId));
            section.Add(cell);
        }

        private static Keyboard ParseKeyboard(int textId)
        {
            // Converts an invariant keyboard name through KeyboardTypeConverter. A string that
            // names no keyboard makes conversion fail while the layout is being built.
            return (Keyboard)new KeyboardTypeConverter().ConvertFromInvariantString(GetText(textId));
        }

        private object FindStaticResource(string key)
        {
            // The page dictionary wins over application resources for the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private static string GetText(int id)
        {
            // Every displayed text, binding path and resource key in this class goes through this
            // lookup.
            return global::Resources.StringTable.GetString2(id);
        }
    }
}
