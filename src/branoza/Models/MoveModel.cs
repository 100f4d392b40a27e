/*
 * Holds a name, a distinguished name and one boolean flag, without logic.
 */
namespace branoza.Models
{
    public class MoveModel
    {
        public string Name { get; set; }
        public string DistinguishedName { get; set; }
        public bool AllowToMove { get; set; }
    }
}
