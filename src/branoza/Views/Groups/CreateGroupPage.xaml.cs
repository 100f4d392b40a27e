/*
 * Builds a form page in code for creating a directory group, with the fields and radio choices all
 * writing into one DirectoryGroup. The entry cells bind to that object through BindingContext, and
 * the radio handlers set its GroupType and GroupScope. The create button validates the object,
 * passes it to LdapGroupService.CreateGroup and, on success, shows an alert and pops the page. The
 * constructor must build the controls before it touches formTableView or sets the binding context.
 */
namespace branoza.Views.Groups {
    using System;
    using Xamarin.Forms;
    using DataServices;
    using GroupAccounts;
    using Resources;
    using Bootstrap;
    using static Resources.StringTable;

    public class CreateGroupPage : ContentPage {
        
        /// <summary>
        /// The single object that the entry cells bind to and the radio handlers write into; it is
        /// the object passed to CreateGroup.
        /// </summary>
        private DirectoryGroup newGroup;
        
        private TableView formTableView;
        
        private RadioButton groupTypeRadio1;
        
        private RadioButton groupTypeRadio2;
        
        private RadioButton groupTypeRadio3;
        
        private RadioButton groupScopeRadio1;
        
        private RadioButton groupScopeRadio2;

        /// <summary>
        /// Runs InitializeStatics once, before any instance calls GetString2.
        /// </summary>
        static CreateGroupPage() {
            StringTable.InitializeStatics();
        }

        public CreateGroupPage(string defaultou = null) {
            StringTable.InitializeModule();
            Bootstrapper.Initialize();
            // Must come before the theme check, because it creates formTableView; without it the
            // next lines would dereference null.
            this.InitializeComponent();

            if (Device.RuntimePlatform == GetString2(808) && Application.Current.RequestedTheme == OSAppTheme.Dark) {
                this.BackgroundColor = Color.Black;
                formTableView.BackgroundColor = Color.Black;
            }

            this.newGroup = new DirectoryGroup();
            // The cells' bindings use property paths only, so they take their values from newGroup
            // once it becomes the context.
            this.BindingContext = this.newGroup;
            this.Title = GetString2(28682);
            // A null or empty argument falls back to a prefix joined with the logged-in
            // BaseSchema.
            if (string.IsNullOrEmpty(defaultou)) {
                this.newGroup.OU = string.Concat(GetString2(13960), App.LoginViewModel.BaseSchema);
            }
            else {
                this.newGroup.OU = defaultou;
            }
        }

        protected override void OnAppearing() {
            base.OnAppearing();
        }

        /// <summary>
        /// Both buttons in the group raise this on check and uncheck; the value is set only while
        /// one is checked, so uncheck events change nothing.
        /// </summary>
        private void OnGroupScopeChanged(object sender, Xamarin.Forms.CheckedChangedEventArgs e) {
            if (groupScopeRadio1.IsChecked) {
                this.newGroup.GroupScope = GetString2(28710);
            }
            else {
                if (groupScopeRadio2.IsChecked) {
                    this.newGroup.GroupScope = GetString2(28730);
                }
            }
        }

        /// <summary>
        /// The first checked button in order decides the type; with none checked, GroupType keeps
        /// its current value.
        /// </summary>
        private void OnGroupTypeChanged(object sender, Xamarin.Forms.CheckedChangedEventArgs e) {
            if (groupTypeRadio1.IsChecked) {
                this.newGroup.GroupType = GetString2(28758);
            }
            else {
                if (groupTypeRadio2.IsChecked) {
                    this.newGroup.GroupType = GetString2(28784);
                }
                else {
                    if (groupTypeRadio3.IsChecked) {
                        this.newGroup.GroupType = GetString2(28800);
                    }
                }
            }
        }

        /// <summary>
        /// If CreateGroup returns false, no message appears here and the page stays open.
        /// </summary>
        public async void CreateGroupClicked(object sender, System.EventArgs e) {
            if (this.ValidateCreateGroup()) {
                if (LdapGroupService.CreateGroup(this.newGroup)) {
                    await Application.Current.MainPage.DisplayAlert(GetString2(13492), GetString2(29480), GetString2(11086));
                    await this.Navigation.PopAsync();
                }
            }
        }

        /// <summary>
        /// Checks run in order and only the first failure is shown; whitespace-only text such as "
        /// " trims to empty and fails. The alerts are not awaited, so false returns at once.
        /// </summary>
        public bool ValidateCreateGroup() {
            if (string.IsNullOrEmpty(this.newGroup.Name) || string.IsNullOrEmpty(this.newGroup.Name.Trim())) {
                Application.Current.MainPage.DisplayAlert(GetString2(14162), GetString2(26336), GetString2(2670));
            }
            else {
                if (string.IsNullOrEmpty(this.newGroup.SamAccountName) || string.IsNullOrEmpty(this.newGroup.SamAccountName.Trim())) {
                    Application.Current.MainPage.DisplayAlert(GetString2(14162), GetString2(28822), GetString2(2670));
                }
                else {
                    if (string.IsNullOrEmpty(this.newGroup.OU) || string.IsNullOrEmpty(this.newGroup.OU.Trim())) {
                        Application.Current.MainPage.DisplayAlert(GetString2(14162), GetString2(26374), GetString2(2670));
                    }
                    else {
                        if (this.newGroup.GroupType == null) {
                            Application.Current.MainPage.DisplayAlert(GetString2(14162), GetString2(28882), GetString2(2670));
                        }
                        else {
                            if (this.newGroup.GroupScope == null) {
                                Application.Current.MainPage.DisplayAlert(GetString2(14162), GetString2(28934), GetString2(2670));
                            }
                            else {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the whole page in code, registers a separator style in the page resources, and
        /// wires the radio and button handlers.
        /// </summary>
        private void InitializeComponent() {
            var separatorStyle = new Style(typeof(BoxView));
            separatorStyle.Setters.Add(new Setter { Property = BoxView.ColorProperty, Value = Color.Gray });
            separatorStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            separatorStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 1d });
            var pageResources = new ResourceDictionary();
            pageResources.Add(GetString2(11670), separatorStyle);
            this.Resources = pageResources;

            var keyboard = (Keyboard)Application.Current.Resources[GetString2(664)];
            var accentColor = (Color)Application.Current.Resources[GetString2(202)];

            var firstCell = new EntryCell {
                Keyboard = keyboard,
                Placeholder = GetString2(29240),
                LabelColor = accentColor,
                Label = GetString2(29240)
            };
            firstCell.SetBinding(EntryCell.TextProperty, GetString2(3228));

            var secondCell = new EntryCell {
                Keyboard = keyboard,
                Placeholder = GetString2(29264),
                LabelColor = accentColor,
                Label = GetString2(29264)
            };
            secondCell.SetBinding(EntryCell.TextProperty, GetString2(14976));

            var thirdCell = new EntryCell {
                Keyboard = keyboard,
                Placeholder = GetString2(29298),
                LabelColor = accentColor,
                Label = GetString2(15050)
            };
            thirdCell.SetBinding(EntryCell.TextProperty, GetString2(15050));

            var groupTypeLayout = new StackLayout { Padding = new Thickness(20) };
            groupTypeLayout.Children.Add(new Label { Text = GetString2(29356) });
            this.groupTypeRadio1 = new RadioButton { Content = GetString2(29380), GroupName = GetString2(29408), TextColor = accentColor };
            this.groupTypeRadio1.CheckedChanged += this.OnGroupTypeChanged;
            groupTypeLayout.Children.Add(this.groupTypeRadio1);
            this.groupTypeRadio2 = new RadioButton { Content = GetString2(28784), GroupName = GetString2(29408), TextColor = accentColor };
            this.groupTypeRadio2.CheckedChanged += this.OnGroupTypeChanged;
            groupTypeLayout.Children.Add(this.groupTypeRadio2);
            this.groupTypeRadio3 = new RadioButton { Content = GetString2(28800), GroupName = GetString2(29408), TextColor = accentColor };
            this.groupTypeRadio3.CheckedChanged += this.OnGroupTypeChanged;
            groupTypeLayout.Children.Add(this.groupTypeRadio3);

            var groupScopeLayout = new StackLayout { Padding = new Thickness(20) };
            groupScopeLayout.Children.Add(new Label { Text = GetString2(29430) });
            this.groupScopeRadio1 = new RadioButton { Content = GetString2(28710), GroupName = GetString2(29456), TextColor = accentColor };
            this.groupScopeRadio1.CheckedChanged += this.OnGroupScopeChanged;
            groupScopeLayout.Children.Add(this.groupScopeRadio1);
            this.groupScopeRadio2 = new RadioButton { Content = GetString2(28730), GroupName = GetString2(29456), TextColor = accentColor };
            this.groupScopeRadio2.CheckedChanged += this.OnGroupScopeChanged;
            groupScopeLayout.Children.Add(this.groupScopeRadio2);

            var section = new TableSection(GetString2(14722));
            section.Add(firstCell);
            section.Add(secondCell);
            section.Add(thirdCell);
            section.Add(new ViewCell { View = groupTypeLayout });
            section.Add(new ViewCell { View = groupScopeLayout });

            this.formTableView = new TableView {
                Intent = TableIntent.Form,
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.White
            };
            this.formTableView.Root.Add(section);

            var formLayout = new StackLayout {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = 10
            };
            formLayout.Children.Add(this.formTableView);

            var scrollView = new ScrollView { Orientation = ScrollOrientation.Vertical, Content = formLayout };

            var createButton = new Button {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                BackgroundColor = accentColor,
                Text = GetString2(28682)
            };
            createButton.Clicked += this.CreateGroupClicked;

            var buttonLayout = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(20, 10, 20, 20)
            };
            buttonLayout.Children.Add(createButton);

            var rootLayout = new StackLayout { Orientation = StackOrientation.Vertical };
            rootLayout.Children.Add(scrollView);
            rootLayout.Children.Add(buttonLayout);
            this.Content = rootLayout;
        }
    }
}
