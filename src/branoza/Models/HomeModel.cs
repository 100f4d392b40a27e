/*
 * Holds three plain strings, MenuName, Action and Image, without logic.
 */
namespace branoza.Models
{
    public class HomeModel
    {
        public string MenuName { get; set; }
        public string Action { get; set; }
        public string Image { get; set; }
    }
}
