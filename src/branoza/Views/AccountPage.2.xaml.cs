/*
 * Builds the account page's whole visual tree in code. Five styles are created and registered as
 * page resources. Two vertical sections of label-and-control rows are stacked inside a scroll
 * view, and a status label is laid over that view in the same grid cell. Each switch row goes
 * through SetUpSwitch, which binds the switch to a path on the page's BindingContext and attaches
 * its toggle handler. Colors come from FindStaticResource, which searches the page's resources
 * before the application's; Resources is assigned before the first lookup, so the page dictionary
 * is searched first.
 */
using Xamarin.Forms;
using Switch = Xamarin.Forms.Switch;

namespace branoza.Views
{
    public partial class AccountPage : ContentPage
    {
        private ScrollView mainScrollView;
        /// <summary>
        /// Same object that UserConfigLayout returns; it becomes the scroll view's content and
        /// holds both sections.
        /// </summary>
        private StackLayout mainStackLayout;
        private Switch enabledSwitch;
        private Switch accountDisabledSwitch;
        private Switch changePasswordSwitch;
        private Switch passwordNeverExpiresSwitch;
        /// <summary>
        /// Shares grid cell (0,0) with mainScrollView and is added after it, so when visible it is
        /// drawn over the settings rather than beside them.
        /// </summary>
        private Label statusLabel;

        /// <summary>The rows of account settings, disabled as a whole when not purchased.</summary>
        private StackLayout UserConfigLayout => mainStackLayout;

        /// <summary>
        /// Every field above is null until this runs. Each call builds a fresh tree with new
        /// control instances and replaces both Resources and Content.
        /// </summary>
        private void InitializeComponent2()
        {
            // A 1-unit tall gray strip stretched across the width, used for every boundary between
            // rows below.
            Style separatorStyle = new Style(typeof(BoxView));
            separatorStyle.Setters.Add(new Setter { Property = BoxView.ColorProperty, Value = Color.Gray });
            separatorStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            separatorStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 1d });

            Style labelStyle = new Style(typeof(Label));
            // The vertical alignment is parsed from a string-table entry by the invariant
            // TextAlignmentConverter, so that entry must be text the converter accepts.
            labelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = new TextAlignmentConverter().ConvertFromInvariantString(ResourceStrings.TextResources.GetString2(2172)) });
            labelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            labelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand });

            Style switchStyle = new Style(typeof(Switch));
            switchStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            // Labels use StartAndExpand and switches use EndAndExpand, so in a horizontal row the
            // label sits at the left and the control is pushed to the right edge.
            switchStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.EndAndExpand });

            Style imageStyle = new Style(typeof(Image));
            imageStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            imageStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.EndAndExpand });
            // Both row images below set HeightRequest to 15 directly, and a locally set value
            // takes precedence over this style setter.
            imageStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 20d });

            Style rowStyle = new Style(typeof(StackLayout));
            rowStyle.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(10d, 10d, 10d, 10d) });
            rowStyle.Setters.Add(new Setter { Property = StackLayout.OrientationProperty, Value = StackOrientation.Horizontal });
            rowStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });

            // The styles are registered under keys read from the string table, but the elements
            // below receive the Style objects directly, so the rows here do not depend on lookup
            // by key.
            ResourceDictionary pageResources = new ResourceDictionary();
            pageResources.Add(ResourceStrings.TextResources.GetString2(11670), separatorStyle);
            pageResources.Add(ResourceStrings.TextResources.GetString2(11732), labelStyle);
            pageResources.Add(ResourceStrings.TextResources.GetString2(11784), switchStyle);
            pageResources.Add(ResourceStrings.TextResources.GetString2(11818), imageStyle);
            pageResources.Add(ResourceStrings.TextResources.GetString2(11892), rowStyle);
            Resources = pageResources;

            // Every lookup with this key is unboxed to Color, so the key must resolve to a Color
            // in the page or application resources, or the cast throws.
            string accentColorKey = ResourceStrings.TextResources.GetString2(202);

            // The fields are assigned new instances before any row is assembled, so SetUpSwitch
            // wires handlers and bindings to these exact objects.
            mainScrollView = new ScrollView();
            mainStackLayout = new StackLayout();
            enabledSwitch = new Switch();
            accountDisabledSwitch = new Switch();
            changePasswordSwitch = new Switch();
            passwordNeverExpiresSwitch = new Switch();
            statusLabel = new Label();

            // Upper section
            StackLayout upperSection = new StackLayout { Orientation = StackOrientation.Vertical };

            StackLayout enabledRow = new StackLayout { Style = rowStyle };
            enabledRow.Children.Add(new Label { Text = ResourceStrings.TextResources.GetString2(11916), Style = labelStyle });
            // The label goes on the left and the switch on the right; the handler and binding path
            // passed here are the only things that distinguish this row from the other switch
            // rows.
            SetUpSwitch(enabledSwitch, switchStyle, (Color)FindStaticResource(accentColorKey), OnLockToggled, ResourceStrings.TextResources.GetString2(11938));
            enabledRow.Children.Add(enabledSwitch);
            upperSection.Children.Add(enabledRow);

            upperSection.Children.Add(new BoxView { Style = separatorStyle });

            StackLayout accountDisabledRow = new StackLayout { Style = rowStyle };
            accountDisabledRow.Children.Add(new Label { Text = ResourceStrings.TextResources.GetString2(11954), Style = labelStyle });
            SetUpSwitch(accountDisabledSwitch, switchStyle, (Color)FindStaticResource(accentColorKey), OnEnabledToggled, ResourceStrings.TextResources.GetString2(11978));
            accountDisabledRow.Children.Add(accountDisabledSwitch);
            upperSection.Children.Add(accountDisabledRow);

            upperSection.Children.Add(new BoxView { Style = separatorStyle });

            StackLayout firstLinkRow = new StackLayout { Style = rowStyle };
            TapGestureRecognizer firstLinkTap = new TapGestureRecognizer();
            // The recognizer sits on the whole padded row, so a tap anywhere in it raises
            // ResetPasswordAction_Tapped; the CommandParameter string is delivered in
            // TappedEventArgs.Parameter.
            firstLinkTap.Tapped += ResetPasswordAction_Tapped;
            firstLinkTap.CommandParameter = ResourceStrings.TextResources.GetString2(12000);
            firstLinkRow.GestureRecognizers.Add(firstLinkTap);
            firstLinkRow.Children.Add(new Label { Text = ResourceStrings.TextResources.GetString2(12030), Style = labelStyle });
            // The local height of 15 overrides imageStyle's 20.
            firstLinkRow.Children.Add(new Image
            {
                Style = imageStyle,
                HeightRequest = 15d,
                Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString(ResourceStrings.TextResources.GetString2(4362))
            });
            upperSection.Children.Add(firstLinkRow);

            // The upper section is added first, so it sits above the lower section in the vertical
            // stack.
            mainStackLayout.Children.Add(upperSection);

            // Lower section
            StackLayout lowerSection = new StackLayout();

            // Section header with the same padding of 10 as the rows, set locally because it does
            // not use rowStyle.
            lowerSection.Children.Add(new Label
            {
                Text = ResourceStrings.TextResources.GetString2(12062),
                Padding = new Thickness(10d, 10d, 10d, 10d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.LightGray
            });

            StackLayout changePasswordRow = new StackLayout { Style = rowStyle };
            changePasswordRow.Children.Add(new Label { Style = labelStyle, Text = ResourceStrings.TextResources.GetString2(12096) });
            SetUpSwitch(changePasswordSwitch, switchStyle, (Color)FindStaticResource(accentColorKey), OnChangePasswordToggled, ResourceStrings.TextResources.GetString2(12178));
            changePasswordRow.Children.Add(changePasswordSwitch);
            lowerSection.Children.Add(changePasswordRow);

            lowerSection.Children.Add(new BoxView { Style = separatorStyle });

            StackLayout passwordNeverExpiresRow = new StackLayout { Style = rowStyle };
            passwordNeverExpiresRow.Children.Add(new Label { Style = labelStyle, Text = ResourceStrings.TextResources.GetString2(12230) });
            SetUpSwitch(passwordNeverExpiresSwitch, switchStyle, (Color)FindStaticResource(accentColorKey), OnPasswordNeverExpiresToggled, ResourceStrings.TextResources.GetString2(12278));
            passwordNeverExpiresRow.Children.Add(passwordNeverExpiresSwitch);
            lowerSection.Children.Add(passwordNeverExpiresRow);

            lowerSection.Children.Add(new BoxView { Style = separatorStyle });

            StackLayout firstValueRow = new StackLayout { Style = rowStyle };
            Label firstValueLabel = new Label { Style = labelStyle };
            // The left label's text comes from a binding path on the page's BindingContext, so it
            // stays empty until a context supplies that property; the right label shows fixed gray
            // text from the string table.
            firstValueLabel.SetBinding(Label.TextProperty, new Binding(ResourceStrings.TextResources.GetString2(12322)));
            firstValueRow.Children.Add(firstValueLabel);
            firstValueRow.Children.Add(new Label
            {
                Style = labelStyle,
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Text = ResourceStrings.TextResources.GetString2(12348)
            });
            lowerSection.Children.Add(firstValueRow);

            lowerSection.Children.Add(new BoxView { Style = separatorStyle });

            StackLayout secondValueRow = new StackLayout { Style = rowStyle };
            Label secondValueLabel = new Label { Style = labelStyle };
            secondValueLabel.SetBinding(Label.TextProperty, new Binding(ResourceStrings.TextResources.GetString2(12378)));
            secondValueRow.Children.Add(secondValueLabel);
            secondValueRow.Children.Add(new Label
            {
                Style = labelStyle,
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Text = ResourceStrings.TextResources.GetString2(12408)
            });
            lowerSection.Children.Add(secondValueRow);

            lowerSection.Children.Add(new BoxView { Style = separatorStyle });

            StackLayout secondLinkRow = new StackLayout { Style = rowStyle };
            TapGestureRecognizer secondLinkTap = new TapGestureRecognizer();
            // Same shape as the first link row, but a tap raises AccountExpireAction_Tapped with
            // its own parameter string.
            secondLinkTap.Tapped += AccountExpireAction_Tapped;
            secondLinkTap.CommandParameter = ResourceStrings.TextResources.GetString2(12442);
            secondLinkRow.GestureRecognizers.Add(secondLinkTap);
            secondLinkRow.Children.Add(new Label { Style = labelStyle, Text = ResourceStrings.TextResources.GetString2(10756) });
            secondLinkRow.Children.Add(new Image
            {
                Style = imageStyle,
                HeightRequest = 15d,
                Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString(ResourceStrings.TextResources.GetString2(4362))
            });
            lowerSection.Children.Add(secondLinkRow);

            // A trailing separator closes the list after the last row.
            lowerSection.Children.Add(new BoxView { Style = separatorStyle });

            mainStackLayout.Children.Add(lowerSection);

            mainScrollView.Orientation = ScrollOrientation.Vertical;
            mainScrollView.Content = mainStackLayout;
            // These attached row and column values are set before the view joins rootGrid and are
            // honored when it is added.
            Grid.SetRow(mainScrollView, 0);
            Grid.SetColumn(mainScrollView, 0);

            // Initial visibility is parsed from a string-table entry by VisibilityConverter.
            // Changing IsVisible later shows or hides the overlay without moving the scroll view,
            // since the two share one cell.
            statusLabel.IsVisible = (bool)new VisualElement.VisibilityConverter().ConvertFromInvariantString(ResourceStrings.TextResources.GetString2(12474));
            statusLabel.FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString(ResourceStrings.TextResources.GetString2(2202));
            statusLabel.TextColor = (Color)FindStaticResource(accentColorKey);
            // A margin of 50 keeps the white box inset from the grid's edges, and a padding of 20
            // surrounds the text inside it.
            statusLabel.Margin = new Thickness(50d);
            statusLabel.Padding = new Thickness(20d);
            statusLabel.BackgroundColor = Color.White;
            statusLabel.HorizontalOptions = LayoutOptions.Center;
            statusLabel.VerticalOptions = LayoutOptions.Center;
            statusLabel.Text = ResourceStrings.TextResources.GetString2(12488);
            Grid.SetRow(statusLabel, 0);
            Grid.SetColumn(statusLabel, 0);

            // The grid defines no rows or columns, so both children land in its single default
            // cell (0,0).
            Grid rootGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            rootGrid.Children.Add(mainScrollView);
            // Added after the scroll view, so it draws on top of it.
            rootGrid.Children.Add(statusLabel);

            Content = rootGrid;
        }

        /// <summary>
        /// The handler is subscribed before the binding is set, so a value pushed in by the binding
        /// that differs from the current state also raises toggledHandler. OnColor is set directly
        /// because switchStyle carries only layout options.
        /// </summary>
        private static void SetUpSwitch(Switch toggle, Style switchStyle, Color onColor, System.EventHandler<ToggledEventArgs> toggledHandler, string bindingPath)
        {
            toggle.OnColor = onColor;
            toggle.Style = switchStyle;
            toggle.Toggled += toggledHandler;
            toggle.SetBinding(Switch.IsToggledProperty, new Binding(bindingPath));
        }

        /// <summary>
        /// Searches the page dictionary first, then Application.Current's, and returns the first
        /// match, or null when neither holds the key. For example, a key that is not among the
        /// page's five style entries is answered by the application dictionary, if one is present.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return value;
            }
            // Each null check makes the method return null rather than throw when there is no
            // current application or it has no resource dictionary.
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }
    }
}
