// The phone platform's stand-in (see HOST.md and Platform.cs), its text screen: prints the screen on top with
// numbered actions and reads commands from standard input, typed by hand or piped from a file:
//   N          act on action N (tap, toggle, choose a row...)      N text    type or pick text on action N
//   "label"    act on the action whose line holds that label        "label" text
//   back, sleep, resume, quit
// While a dialog is open it shows in place of the screen and is answered the same way.
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    /// <summary>
    /// Builds a text picture of the screen and the numbered actions on it. Command looks up actions
    /// from the latest Draw, so Draw must run between any change and the next command; Program does
    /// this after every command.
    /// </summary>
    public class Screen
    {
        /// <summary>
        /// The screen's text rows in display order, rebuilt from empty on each Draw.
        /// </summary>
        readonly List<string> lines = new List<string>();
        /// <summary>
        /// The shown line of each action and its callback, which gets the text typed after the
        /// action (null if none). Command matches quoted labels against Line.
        /// </summary>
        readonly List<(string Line, Action<string> Act)> actions = new List<(string, Action<string>)>();

        /// <summary>
        /// Blank or null text adds no row; each depth level indents two spaces.
        /// </summary>
        void Text(string text, int depth) { if (!string.IsNullOrWhiteSpace(text)) lines.Add(new string(' ', depth * 2) + text.Trim()); }

        /// <summary>
        /// The shown number is the count after adding, so it is 1-based: the third action prints
        /// "[3]", sits at actions[2], and Command subtracts 1 to reach it.
        /// </summary>
        void Act(string line, Action<string> act, int depth)
        {
            actions.Add((line, act));
            lines.Add(new string(' ', depth * 2) + "[" + actions.Count + "] " + line);
        }

        /// <summary>
        /// Prefers the string form of FormattedText when it is set, else Text.
        /// </summary>
        static string LabelText(Label l) => l.FormattedText?.ToString() ?? l.Text;

        /// <summary>
        /// Adds one action per tap recognizer, so a view with two taps gets two numbers; the typed
        /// text is ignored.
        /// </summary>
        void Taps(View v, string what, int depth)
        {
            foreach (var tap in v.GestureRecognizers.OfType<TapGestureRecognizer>())
                Act("(tap) " + what, _ => tap.SendTapped(v), depth);
        }

        /// <summary>
        /// Depth-first over logical children. An invisible element hides its whole subtree. A
        /// matched control returns without visiting its children, while other elements pass their
        /// children on at the same depth.
        /// </summary>
        void Walk(Element e, int depth)
        {
            if (e is VisualElement ve && !ve.IsVisible) return;
            switch (e)
            {
                case Label l:
                    // A label with gesture recognizers becomes tap actions instead of plain text.
                    if (l.GestureRecognizers.Count > 0) Taps(l, LabelText(l), depth); else Text(LabelText(l), depth);
                    return;
                // A disabled button is still listed and numbered; only its label reads "off".
                case Button b: Act((b.IsEnabled ? "(button) " : "(button off) ") + b.Text, _ => ((IButtonController)b).SendClicked(), depth); return;
                case ImageButton ib: Act("(button) " + ib.Source, _ => ((IButtonController)ib).SendClicked(), depth); return;
                case SearchBar s:
                    // The typed text is set before the search is pressed, so the search sees it;
                    // with no text, Text is set to null.
                    Act("(search) " + s.Placeholder + ": " + s.Text, t => { s.Text = t; ((ISearchBarController)s).OnSearchButtonPressed(); }, depth);
                    return;
                case Entry en:
                    // A password entry shows *** once it has text and stays blank when empty.
                    Act("(entry) " + en.Placeholder + ": " + (en.IsPassword && !string.IsNullOrEmpty(en.Text) ? "***" : en.Text), t => { en.Text = t; ((IEntryController)en).SendCompleted(); }, depth);
                    return;
                case Editor ed: Act("(editor) " + ed.Text, t => ed.Text = t, depth); return;
                // Switch and checkbox flip on each use, whatever text is typed; a radio button is
                // only ever set on.
                case Switch sw: Act("(switch " + (sw.IsToggled ? "on" : "off") + ")", _ => sw.IsToggled = !sw.IsToggled, depth); return;
                case CheckBox cb: Act("(check " + (cb.IsChecked ? "x" : " ") + ")", _ => cb.IsChecked = !cb.IsChecked, depth); return;
                case RadioButton rb: Act("(radio " + (rb.IsChecked ? "x" : " ") + ") " + rb.Content, _ => rb.IsChecked = true, depth); return;
                // The text is parsed in the en-US culture that Platform.Init sets; with no text,
                // Parse throws, and Main prints the error.
                case DatePicker dp: Act("(date) " + dp.Date.ToString("yyyy-MM-dd"), t => dp.Date = DateTime.Parse(t), depth); return;
                case Picker p:
                    var items = p.Items.ToList();
                    // A number picks a 0-based item, otherwise the text is looked up as a label.
                    // For example, with items {A | B}, "2 1" and "2 B" both select B, and an
                    // unknown label sets -1.
                    Act("(picker) " + p.Title + ": " + (p.SelectedIndex >= 0 && p.SelectedIndex < items.Count ? items[p.SelectedIndex] : "") + "  {" + string.Join(" | ", items) + "}",
                        t => p.SelectedIndex = int.TryParse(t, out var i) ? i : items.IndexOf(t), depth);
                    return;
                case SegmentedControl.FormsPlugin.Abstractions.SegmentedControl sc:
                    // The selected segment is marked with *, and the same number-or-label rule
                    // applies as for the picker.
                    Act("(segments) " + string.Join(" | ", sc.Children.Select((o, i) => (i == sc.SelectedSegment ? "*" : "") + o.Text)),
                        t => sc.SelectedSegment = int.TryParse(t, out var i) ? i : sc.Children.ToList().FindIndex(o => o.Text == t), depth);
                    return;
                // A web view is shown as its URL or its HTML, with no action.
                case WebView wv: Text("(web page) " + ((wv.Source as UrlWebViewSource)?.Url ?? (wv.Source as HtmlWebViewSource)?.Html), depth); return;
                case ListView lv: List(lv, depth); return;
                case TableView tv: Table(tv, depth); return;
                case ItemsView iv:
                    foreach (var item in iv.ItemsSource ?? Array.Empty<object>())
                        if (iv.ItemTemplate?.CreateContent() is View cellView) { cellView.BindingContext = item; cellView.Parent = iv; Walk(cellView, depth); }
                    return;
                // Layouts are left out here so that they reach the check below and their children
                // are still walked.
                case View v when v.GestureRecognizers.Count > 0 && !(v is Layout):
                    Taps(v, v.GetType().Name, depth);
                    return;
            }
            if (e is Layout layout && layout.GestureRecognizers.Count > 0)
                Taps(layout, string.Join(" ", layout.LogicalChildren.OfType<Label>().Select(LabelText)), depth);
            foreach (var child in e.LogicalChildren) Walk(child, depth);
        }

        /// <summary>
        /// The tap callback comes from the owning list or table, so a row tap goes through that
        /// control's own selection path. Cell types without a case add nothing.
        /// </summary>
        void Cell(Cell c, Action tap, int depth)
        {
            switch (c)
            {
                case SwitchCell sc: Act("(switch " + (sc.On ? "on" : "off") + ") " + sc.Text, _ => sc.On = !sc.On, depth); break;
                case EntryCell ec: Act("(entry) " + ec.Label + ": " + ec.Text, t => ec.Text = t, depth); break;
                case TextCell tc: Act("(row) " + tc.Text + (string.IsNullOrEmpty(tc.Detail) ? "" : " - " + tc.Detail), _ => tap(), depth); break;
                case ViewCell vc:
                    // The row is named by the visible labels of the cell joined with " | ".
                    var text = string.Join(" | ", Descendants(vc.View).OfType<Label>().Where(l => l.IsVisible && !string.IsNullOrWhiteSpace(LabelText(l))).Select(LabelText));
                    Act("(row) " + text, _ => tap(), depth);
                    // Controls inside a view cell become their own actions, one level deeper than
                    // the row.
                    foreach (var control in Descendants(vc.View).Where(x => x is Button || x is Switch || x is CheckBox || x is Entry || x is RadioButton))
                        Walk(control, depth + 1);
                    break;
            }
        }

        /// <summary>
        /// Pre-order, starting with e itself; an invisible element yields nothing from its subtree.
        /// </summary>
        static IEnumerable<Element> Descendants(Element e)
        {
            if (e is VisualElement ve && !ve.IsVisible) yield break;
            yield return e;
            foreach (var c in e.LogicalChildren) foreach (var d in Descendants(c)) yield return d;
        }

        void List(ListView lv, int depth)
        {
            // Only a string header is shown.
            if (lv.Header is string h) Text(h, depth);
            if (lv.IsGroupingEnabled)
            {
                for (int g = 0; g < lv.TemplatedItems.Count; g++)
                {
                    var group = ((ITemplatedItemsList<Cell>)lv.TemplatedItems).GetGroup(g);
                    // A group's header text comes from the labels of its header cell if that is a
                    // ViewCell, else from the group's Name.
                    Text(group.HeaderContent is ViewCell hv ? string.Join(" ", Descendants(hv.View).OfType<Label>().Select(LabelText)) : group.Name, depth);
                    for (int i = 0; i < group.Count; i++)
                    {
                        // The for variables are shared by every iteration, so without these copies
                        // each tap would use the final g and i.
                        int gi = g, ii = i;
                        var cell = group[i];
                        Cell(cell, () => lv.NotifyRowTapped(gi, ii, cell), depth + 1);
                    }
                }
                return;
            }
            for (int i = 0; i < lv.TemplatedItems.Count; i++)
            {
                int ii = i;
                var cell = lv.TemplatedItems[i];
                ((IListViewController)lv).SendCellAppearing(cell);
                Cell(cell, () => lv.NotifyRowTapped(ii, cell), depth);
            }
        }

        void Table(TableView tv, int depth)
        {
            foreach (var section in tv.Root)
            {
                Text(section.Title, depth);
                foreach (var cell in section)
                {
                    var c = cell;
                    // Row selection goes through the table's model, as a platform table's tap
                    // would.
                    Cell(c, () => ((ITableViewController)tv).Model.RowSelected(c), depth + 1);
                }
            }
        }

        /// <summary>
        /// Rebuilds the text and actions from scratch. Only the oldest open dialog is drawn, and it
        /// replaces the page. Its buttons call Platform.Answer with their index and the typed text,
        /// which a prompt uses as its answer.
        /// </summary>
        public string Draw(Application app)
        {
            lines.Clear();
            actions.Clear();
            if (Platform.Dialogs.Count > 0)
            {
                var d = Platform.Dialogs[0];
                lines.Add("== dialog: " + d.Title + " ==");
                Text(d.Message, 0);
                for (int i = 0; i < d.Buttons.Count; i++) { int b = i; Act(d.Buttons[i], t => Platform.Answer(b, t), 0); }
            }
            else
            {
                var chain = Platform.Chain(app);
                // Needs app.MainPage: with none, Chain is empty and Last throws.
                var page = chain.Last();
                // Non-blank titles along the chain, e.g. a tabbed page "Home" on tab "Users" gives
                // "== Home > Users ==". With no titles at all, the innermost page's type name is
                // used.
                lines.Add("== " + string.Join(" > ", chain.Select(p => p.Title).Where(t => !string.IsNullOrEmpty(t)).DefaultIfEmpty(page.GetType().Name)) + " ==");
                if (chain.OfType<MasterDetailPage>().FirstOrDefault() is MasterDetailPage md && !md.IsPresented)
                    Act("(menu)", _ => md.IsPresented = true, 0);
                foreach (var tabs in chain.OfType<TabbedPage>())
                    foreach (var tab in tabs.Children)
                    {
                        var t = tab;
                        Act("(tab" + (tabs.CurrentPage == t ? " *" : "") + ") " + t.Title, _ => tabs.CurrentPage = t, 0);
                    }
                foreach (var p in chain)
                    foreach (var item in p.ToolbarItems)
                    {
                        var ti = item;
                        // Toolbar items of every page in the chain are listed, but only enabled
                        // ones.
                        if (ti.IsEnabled) Act("(toolbar) " + ti.Text, _ => ((IMenuItemController)ti).Activate(), 0);
                    }
                // Only the innermost page's content is walked; outer containers contribute just
                // their tabs, menu and toolbar.
                if (page is ContentPage cp && cp.Content != null) Walk(cp.Content, 0);
                else foreach (var child in page.LogicalChildren) Walk(child, 0);
            }
            return string.Join("\n", lines);
        }

        public bool Command(Application app, string command)
        {
            // Group 1 is a number, group 2 a quoted label, group 3 the optional text after
            // whitespace.
            var m = Regex.Match(command.Trim(), "^(?:(\\d+)|\"([^\"]*)\")(?:\\s+(.*))?$");
            if (!m.Success) { Console.WriteLine("? " + command); return false; }
            // A label picks the first action whose line contains it (case-sensitive), so "Save"
            // can match "Save all" if that comes first. A number too large for int throws, and
            // Main prints it.
            int index = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : actions.FindIndex(a => a.Line.Contains(m.Groups[2].Value));
            if (index < 0 || index >= actions.Count) { Console.WriteLine("? no such action: " + command); return false; }
            actions[index].Act(m.Groups[3].Success ? m.Groups[3].Value : null);
            return true;
        }
    }

    /// <summary>
    /// Reads commands until input ends, settling the app and redrawing after each.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            // Init must come first: Start and Settle use the main loop and the Forms services it
            // installs.
            Platform.Init();
            var app = Platform.Start(() => new branoza.App());
            var screen = new Screen();
            Console.WriteLine(screen.Draw(app));
            string command;
            while ((command = Console.ReadLine()) != null)
            {
                // The echo keeps typed or piped input visible among the screens in the output.
                Console.WriteLine("> " + command);
                switch (command.Trim())
                {
                    case "quit": return;
                    // An empty line skips settling and redrawing.
                    case "": continue;
                    case "sleep": app.SendSleep(); break;
                    case "resume": app.SendResume(); break;
                    case "back":
                        // An open flyout over a detail page is closed first; otherwise back goes
                        // to the top modal page, else MainPage.
                        if (Platform.Chain(app).OfType<MasterDetailPage>().FirstOrDefault() is MasterDetailPage md && md.IsPresented && md.Detail != null) md.IsPresented = false;
                        else (app.MainPage.Navigation.ModalStack.LastOrDefault() ?? app.MainPage).SendBackButtonPressed();
                        break;
                    default:
                        try { screen.Command(app, command); }
                        catch (Exception e) { Console.WriteLine("[error] " + e.Message); }
                        break;
                }
                // Lets async handlers finish, or stops when a dialog opens, so the redraw shows
                // their result.
                Platform.Settle(app);
                Console.WriteLine(screen.Draw(app));
            }
        }
    }
}
