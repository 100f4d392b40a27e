/*
 * Pairs a Title string with one of six MenuItemType values.
 */
namespace branoza.Models
{
    /// <summary>
    /// Members take implicit values from zero, so ResetPassword is 0 and SelectUser is 5.
    /// </summary>
    public enum MenuItemType
    {
        ResetPassword,
        AttributeEditor,
        AddUser,
        AddGroup,
        MoveUser,
        SelectUser
    }

    public class HomeMenuItem
    {
        public MenuItemType Id { get; set; }

        public string Title { get; set; }
    }
}
