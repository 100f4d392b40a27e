using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using branoza.Models.Computers;
using ComputerDirectory;
using Xamarin.Forms;

namespace ComputerSearch
{
    /// <summary>
    /// Searches computers by name and exposes the results and an empty-result flag to the view.
    /// </summary>
    class ComputerSearchViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        public ComputerSearchViewModel()
        {
            SearchCommand = new Command<string>(Search);
        }

        public ICommand SearchCommand { get; }

        List<ComputerModel> computers;
        public List<ComputerModel> Computers
        {
            get { return computers; }
            set { computers = value; PropertyChanged(this, new PropertyChangedEventArgs(nameof(Computers))); }
        }

        bool noRecords;
        public bool HasNoRecords
        {
            get { return noRecords; }
            set { noRecords = value; PropertyChanged(this, new PropertyChangedEventArgs(nameof(HasNoRecords))); }
        }

        public void Search(string key)
        {
            Computers = LdapComputerService.SearchComputers(key);
            HasNoRecords = Computers == null || Computers.Count == 0;
        }
    }
}

namespace ComputerMove
{
    /// <summary>
    /// Move targets for a computer: the unit search of MoveOuViewModel, with the computer moved.
    /// </summary>
    class ComputerMoveViewModel : OrganizationalUnits.Move.MoveOuViewModel
    {
        public ComputerModel Computer { get; set; }
    }
}

namespace MoveSearch
{
    /// <summary>
    /// Move targets for a user: the unit search of MoveOuViewModel under the names the user's
    /// move page uses.
    /// </summary>
    class MoveSearchViewModel : OrganizationalUnits.Move.MoveOuViewModel
    {
        public branoza.Models.UserModel User { get; set; }

        public List<branoza.Models.MoveModel> Moves
        {
            get { return OU; }
            set { OU = value; }
        }

        public void LoadMoves(string key)
        {
            SearchOu(key);
        }
    }
}

namespace UserDetails
{
    /// <summary>
    /// The new-computer form: name and unit of DirectoryEntry plus the account-control value.
    /// </summary>
    class UserDetailsViewModel : Directory.Entries.DirectoryEntry
    {
        public string UserAccountControl { get; set; }
    }
}

namespace BrowseAdd
{
    /// <summary>
    /// The kinds of entry that can be created at the browsed unit.
    /// </summary>
    class BrowseAddViewModel
    {
        public string OU { get; set; }

        public List<branoza.Models.Browse.BrowseAddModel> Items { get; } = new List<branoza.Models.Browse.BrowseAddModel>
        {
            new branoza.Models.Browse.BrowseAddModel { Name = "User", Action = "User", Image = "user.png" },
            new branoza.Models.Browse.BrowseAddModel { Name = "Group", Action = "Group", Image = "group.png" },
            new branoza.Models.Browse.BrowseAddModel { Name = "Organizational unit", Action = "OU", Image = "ou.png" },
            new branoza.Models.Browse.BrowseAddModel { Name = "Computer", Action = "Computer", Image = "computer.png" },
        };
    }
}

namespace ResetPassword
{
    /// <summary>
    /// Sets a user's new password, written the way the create-user page writes one.
    /// </summary>
    class ResetPasswordViewModel
    {
        public string Phone { get; set; }
        public string Email { get; set; }
        public branoza.Models.UserModel User { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }

        public ICommand ResetPasswordCommand { get; }

        public ResetPasswordViewModel()
        {
            ResetPasswordCommand = new Command(ResetPassword);
        }

        async void ResetPassword()
        {
            if (Password != ConfirmPassword)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "The passwords do not match.", "OK");
                return;
            }
            var account = ActiveDirectoryClient.DirectoryService.GetUserDetails(User.SamAccountName);
            byte[] newPassword = System.Text.Encoding.Unicode.GetBytes(string.Format(Resources.StringTable.GetString2(15118), Password));
            if (Branoza.Services.DirectoryHelper.ReplaceBinaryAttribute(Configuration.AppConfig.GetText58(), newPassword, 2, account.DistinguishedName))
            {
                await Application.Current.MainPage.DisplayAlert("Success", "The password was reset.", "OK");
            }
        }
    }
}
