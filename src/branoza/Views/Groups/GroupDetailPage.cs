/*
 * Shows one group's details in a scrolling page built in code. The labels and avatar bind to a
 * GroupDetailViewModel, and OnAppearing fills it by looking up the group's SamAccountName each
 * time the page appears. Delete asks for confirmation and pops the page on success, while tapping
 * the move row pushes a MoveGroupPage.
 */
namespace branoza.Views.Groups
{
    using System;
    using Xamarin.Forms;
    using branoza.Models.Groups;
    using ImageCircle.Forms.Plugin.Abstractions;
    using GroupDetails;

    using static Resources.StringTable;
    using static DataServices.LdapGroupService;
    using static Branoza.Services.DirectoryHelper;

    public class GroupDetailPage : ContentPage
    {
        public GroupDetailPage(GroupModel group, GroupTabPage tabpage)
        {
            InitializeComponent();

            // The background is set to black only when the runtime platform matches the
            // string-table entry and the app theme is dark.
            if (Device.RuntimePlatform == GetString2(808) 
                && Application.Current.RequestedTheme == OSAppTheme.Dark) { BackgroundColor = Color.Black; }

            this.group = group;
            this.tabpage = tabpage;
            detailViewModel = new GroupDetailViewModel();
            BindingContext = detailViewModel;
        }

        GroupTabPage tabpage;

        GroupModel group;

        GroupDetailViewModel detailViewModel;

        StackLayout detailLayout;

        void InitializeComponent()
        {
            var avatar = new CircleImage
            {
                Aspect = Aspect.AspectFill,
                WidthRequest = 50,
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            avatar.SetBinding(Image.SourceProperty, GetString2(30336));

            var nameLabel = new Label
            {
                FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString(GetString2(2202))
            };
            nameLabel.SetBinding(Label.TextProperty, GetString2(27360));

            var deleteButton = new Button
            {
                TextColor = Color.White,
                Text = GetString2(12844)
            };
            deleteButton.Clicked += btn_delete;
            deleteButton.BackgroundColor = (Color)Application.Current.Resources[GetString2(202)];

            var moveTap = new TapGestureRecognizer { CommandParameter = GetString2(30524) };
            moveTap.Tapped += btnMove_tapped;

            var moveLayout = new StackLayout
            {
                GestureRecognizers = { moveTap },
                Children =
                {
                    new Label { Text = GetString2(30148) },
                    new Image()
                }
            };

            detailLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(20, 10, 10, 5),
                VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = 10,
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 10,
                        Children =
                        {
                            avatar,
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                Padding = new Thickness(15, 5, 10, 5),
                                Spacing = 10,
                                Children =
                                {
                                    new StackLayout
                                    {
                                        Orientation = StackOrientation.Horizontal,
                                        Spacing = 10,
                                        Children = { nameLabel, BoundLabel(GetString2(30382)) }
                                    },
                                    new StackLayout
                                    {
                                        Orientation = StackOrientation.Horizontal,
                                        Spacing = 10,
                                        Children =
                                        {
                                            new Label { Text = GetString2(29976), VerticalOptions = LayoutOptions.End },
                                            BoundLabel(GetString2(30422)),
                                            new Label { Text = GetString2(29992), VerticalOptions = LayoutOptions.End },
                                            BoundLabel(GetString2(30458))
                                        }
                                    },
                                    BoundLabel(GetString2(27456))
                                }
                            }
                        }
                    },
                    new BoxView(),
                    new StackLayout { Children = { new Label { Text = GetString2(18272) } } },
                    new StackLayout { Children = { BoundLabel(GetString2(27360)), new Label { Text = GetString2(3228) } } },
                    new BoxView(),
                    new StackLayout { Children = { BoundLabel(GetString2(27500)), new Label { Text = GetString2(16648) } } },
                    new BoxView(),
                    new StackLayout { Children = { BoundLabel(GetString2(30496)), new Label { Text = GetString2(16674) } } },
                    new BoxView(),
                    new StackLayout { Children = { BoundLabel(GetString2(27386)), new Label { Text = GetString2(30172) } } },
                    new BoxView(),
                    new StackLayout { Children = { new Label { Text = GetString2(30120) }, deleteButton } },
                    new BoxView(),
                    moveLayout,
                    new BoxView()
                }
            };

            Content = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                Content = detailLayout
            };
        }

        /// <summary>
        /// The label's Text binds to path on the page's binding context, which is the view model.
        /// </summary>
        static Label BoundLabel(string path)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        protected override void OnAppearing()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            tabpage.ShowHideNavigatioPage(true);

            base.OnAppearing();

            // This runs on every appearance, including a return from MoveGroupPage, and replaces
            // Detail with a fresh lookup.
            GroupDetailModel groupDetail = GetGroupDetail(group.SamAccountName);
            detailViewModel.Detail = groupDetail;
        }

        async void btn_delete(object sender, EventArgs e)
        {
            // The && short-circuits, so Delete runs only after the user confirms, and the page
            // pops only if Delete returns true.
            if(
                    await Application.Current.MainPage.DisplayAlert(
                        GetString2(12844), 
                        GetString2(30010) + detailViewModel.Detail.Name, 
                        GetString2(12844), 
                        GetString2(12938)
                    )
                    && Delete(detailViewModel.Detail.DistinguishedName)
            ) { await Application.Current.MainPage.Navigation.PopAsync(true); }
        }

        async void btnMove_tapped(object sender, EventArgs e)
        {
            // OnAppearing turns this page's navigation bar off again on return.
            tabpage.ShowHideNavigatioPage(false);
            NavigationPage.SetHasNavigationBar(this, true);
            await Navigation.PushAsync(new MoveGroupPage(group, tabpage));
        }
    }
}
