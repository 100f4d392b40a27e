/*
 * Builds a four-tab page for one group: the detail, member and member-of tabs each sit in their
 * own NavigationPage, and the attributes tab is added directly. Each child page gets the group and
 * this tabbed page, so it can call back to show or hide the bar or go back.
 */
using branoza.Models.Groups;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace branoza.Views.Groups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupTabPage : TabbedPage
    {
        private GroupModel _selectedGroup;
        public GroupTabPage(GroupModel group)
        {
            InitializeComponent();
            // The background is set to black only on iOS in dark theme; otherwise it keeps its
            // default.
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (Application.Current.RequestedTheme == OSAppTheme.Dark)
                {
                    BackgroundColor = Color.Black;
                }
            }
            _selectedGroup = group;
            var detailPage = new NavigationPage(new GroupDetailListPage(_selectedGroup, this))
            {
                Title = AppResources.Detail,
                IconImageSource = "ic_info.PNG"
            };
            Children.Add(detailPage);
            var memberPage = new NavigationPage(new GroupMemberPage(_selectedGroup,this))
            {
                Title = AppResources.Member,
                IconImageSource = "ic_member.PNG"
            };
            Children.Add(memberPage);
            var memberOfPage = new NavigationPage(new GroupMemberOfPage(_selectedGroup, this))
            {
                Title = AppResources.MemberOf,
                IconImageSource = "ic_member_of.PNG"
            };
            Children.Add(memberOfPage);
            // This tab has no NavigationPage of its own, unlike the three before it.
            var attributePage = new GroupAttributesPage(_selectedGroup, this)
            {
                Title = AppResources.Attribute,
                IconImageSource = "ic_attribute.PNG"
            };
            Children.Add(attributePage);
            CurrentPageChanged += OnCurrentPageChanged;
            Title = _selectedGroup.Name;
        }
        /// <summary>
        /// Any tab switch shows this page's navigation bar again, even if a child hid it by calling
        /// ShowHideNavigatioPage(false).
        /// </summary>
        private void OnCurrentPageChanged(object obj, System.EventArgs e)
        {
            var index = Children.IndexOf(CurrentPage);
            ShowHideNavigatioPage(true);
        }
        public void ShowHideNavigatioPage(bool value)
        {
            NavigationPage.SetHasNavigationBar(this, value);
        }

        /// <summary>
        /// Being async void, callers cannot await this pop or catch its exceptions.
        /// </summary>
        public async void GoBack()
        {
            await Navigation.PopAsync();
        }
    }
}
