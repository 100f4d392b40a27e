namespace Resources
{
    /// <summary>
    /// The app's own hidden strings, looked up by id. Their data is not part of this repository,
    /// so there is nothing to load and every id reads back as the placeholder "#" + id.
    /// </summary>
    public static class StringTable
    {
        public static string GetString2(int id)
        {
            return "#" + id;
        }

        public static void InitializeStatics()
        {
        }

        public static void InitializeModule()
        {
        }
    }
}

namespace branoza
{
    /// <summary>
    /// The same hidden strings under the name the account page uses.
    /// </summary>
    public static class ResourceStrings
    {
        public static class TextResources
        {
            public static string GetString2(int id)
            {
                return global::Resources.StringTable.GetString2(id);
            }
        }
    }
}

namespace Bootstrap
{
    /// <summary>
    /// Readies the string table before a page or view model builds itself.
    /// </summary>
    public static class Bootstrapper
    {
        public static void Initialize()
        {
            global::Resources.StringTable.InitializeModule();
        }

        public static void Run()
        {
            Initialize();
        }
    }
}
