/*
 * Holds the side menu's entries and its sign-out command. MenuItems stays null until LoadMenuItems
 * fills it with seven entries, each pairing a shown name with an action key and an icon.
 */
using System.Collections.Generic;
using System.Windows.Input;
using branoza;
using branoza.Models;
using Xamarin.Forms;

namespace MainMenu
{
    /// <summary>
    /// The side menu: one entry per action the main page handles, and sign-out.
    /// </summary>
    class MainMenuViewModel
    {
        public List<HomeModel> MenuItems { get; private set; }

        /// <summary>
        /// Sign-out calls the static App.Logout and uses no state from this view model.
        /// </summary>
        public ICommand LogoutCommand { get; } = new Command(App.Logout);

        /// <summary>
        /// Each call builds a new list, and no change notice is raised, so load before binding.
        /// </summary>
        public void LoadMenuItems()
        {
            MenuItems = new List<HomeModel>
            {
                new HomeModel { MenuName = "Users", Action = "users", Image = "users.png" },
                new HomeModel { MenuName = "Computers", Action = "computers", Image = "computers.png" },
                new HomeModel { MenuName = "Groups", Action = "groups", Image = "groups.png" },
                new HomeModel { MenuName = "Browse", Action = "browse", Image = "browse.png" },
                new HomeModel { MenuName = "Organizational units", Action = "ous", Image = "ous.png" },
                new HomeModel { MenuName = "Reports", Action = "reports", Image = "reports.png" },
                new HomeModel { MenuName = "Settings", Action = "settings", Image = "settings.png" },
            };
        }
    }
}
