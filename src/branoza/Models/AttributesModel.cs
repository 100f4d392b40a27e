/*
 * Holds one string key and one string value, without behavior.
 */
namespace branoza.Models
{
    public class AttributesModel
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
