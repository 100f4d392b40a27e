using System.Linq.Expressions;

namespace branoza.Helpers
{
    /// <summary>
    /// Browse filter templates (each takes one {0}: the escaped name prefix typed in the search
    /// box, or "" for all), the object classes the browser tells apart, and log texts.
    /// </summary>
    public static class COMMON
    {
        public static string RES_SEARCH_SCRIPT_ALL = "(name={0}*)";
        public static string RES_SEARCH_SCRIPT_USER = "(&(objectCategory=person)(objectClass=user)(name={0}*))";
        public static string RES_SEARCH_SCRIPT_GRP = "(&(objectClass=group)(name={0}*))";
        public static string RES_SEARCH_SCRIPT_COMP = "(&(objectClass=computer)(name={0}*))";
        public static string RES_SEARCH_SCRIPT_ORGUNIT = "(&(objectClass=organizationalUnit)(name={0}*))";

        public static string CONTAINER_CLASS = "container";
        public static string OU_CLASS = "organizationalUnit";
        public static string COMPUTER_CLASS = "computer";
        public static string INETORGPERSON_CLASS = "inetOrgPerson";
        public static string GROUP_CLASS = "group";
        public static string PERSON_CLASS = "user";

        public static string MEMBERS_COUNT = "{0}";
        public static string EXCEPTION_CODE_SEARCH = "Search error: ";
    }

    public static class ENUMS
    {
        /// <summary>The browse filter's segment: ALL (the first) lists every kind of entry.</summary>
        public enum FOLDER_TYPE
        {
            ALL,
            USER,
            GROUP,
            INFOLDER,
            ORGUNIT
        }
    }

    public static class ExpressionHelper
    {
        /// <summary>
        /// Orders items by where the named string property's value stands in the given list;
        /// values not in the list come last.
        /// </summary>
        public static Expression<Func<T, int>> CustomSortOrder<T>(List<string> order, string propertyName)
        {
            var item = Expression.Parameter(typeof(T), "item");
            var index = Expression.Call(Expression.Constant(order), typeof(List<string>).GetMethod(nameof(List<string>.IndexOf), new[] { typeof(string) }), Expression.Property(item, propertyName));
            var body = Expression.Condition(Expression.LessThan(index, Expression.Constant(0)), Expression.Constant(order.Count), index);
            return Expression.Lambda<Func<T, int>>(body, item);
        }
    }
}
