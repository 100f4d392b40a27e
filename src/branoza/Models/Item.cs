/*
 * Plain record of three strings, Id, Text and Description, all initially null.
 */
namespace branoza.Models
{
    public class Item
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
    }
}
