namespace branoza.Models
{
    /// <summary>
    /// Each value selects one side menu page; order sets underlying integers.
    /// </summary>
    public enum MenuItemType
    {
        Browse,
        About,
        
    }
   
}
