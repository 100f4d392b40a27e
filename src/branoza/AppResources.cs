namespace branoza
{
    /// <summary>
    /// Texts, LDAP filter templates and attribute names shared by the services and pages. Each
    /// LdapService* template takes one {0}: an escaped search value, or "" for all entries.
    /// </summary>
    public static class AppResources
    {
        public static class Localization
        {
            public static string AllItems = "*";
        }

        public static string LdapServiceAllUsers = "(&(objectCategory=person)(objectClass=user){0})";
        public static string LdapServiceAllUsersPaged = "(&(objectCategory=person)(objectClass=user){0})";
        public static string LdapServiceUserSearch = "(&(objectCategory=person)(objectClass=user)(|(cn={0}*)(sAMAccountName={0}*)))";
        public static string LdapServiceUserName = "(sAMAccountName={0})";
        public static string LdapServiceGroupName = "(&(objectClass=group)(cn={0}*))";
        public static string LdapServiceOUName = "(&(objectClass=organizationalUnit)(ou={0}*))";
        public static string LdapServiceAnyObject = "(objectClass=*)";
        public static string ATTRIBUTES_DEFAULT_DOMAIN_QUERY = "(objectClass=domain)";
        public static string ATTRIBUTES_USERS_ACCYEXP = "accountExpires";
        public static string ATTRIBUTES_OBJECTCLASS = "objectClass";
        public static string ATTRIBUTES_VULE_USER = "user";
        public static string ATTRIBUTES_CNPARAM = "CN=";
        public static string ATTRIBUTES_OUPARAM = ",";
        public static string IMG_PERSON_LARGE = "person_large.png";

        public static string AppPurchasedCheck = "This feature needs a purchased edition.";
        public static string labelDemoVersion = "Demo version";
        public static string noSavedProfiles = "No saved profiles";
        public static string Attribute = "Attributes";
        public static string AttributesPage = "Attributes";
        public static string Detail = "Details";
        public static string DetailPage = "Details";
        public static string Member = "Members";
        public static string MemberOf = "Member of";
        public static string Cancel = "Cancel";
        public static string OK = "OK";
        public static string Yes = "Yes";
        public static string Error = "Error";
        public static string Success = "Success";
        public static string Validation = "Validation";
        public static string MessageConfirm = "Confirm";
        public static string DoYouRealyWantTo = "Do you really want to remove ";
        public static string PleaseTryAgain = "Please try again.";
        public static string SuccessfullyAddedPermission = "Successfully added.";
        public static string SuccessfullyRemovePermission = "Successfully removed.";
        public static string CreateComputerTitle = "Create computer";
        public static string CreateComputerSuccess = "The computer was created.";
        public static string ValidationName_ShouldBeFilled = "The name must be filled in.";
        public static string ValidationOU_ShouldBeFilled = "The organizational unit must be filled in.";
        public static string GENERIC_MODIFY_ERROR = "Error";
        public static string GENERIC_CLOSE = "Close";
        public static string title_success = "Success";
        public static string title_error = "Error";
        public static string txt_moved_success = "Moved successfully.";
        public static string txt_ok = "OK";
    }

    /// <summary>
    /// Attribute names and response-control OIDs for the paged user search.
    /// </summary>
    public static class LdapAttributes
    {
        public static string NAME = "name";
        public static string MAXPWDAGE = "maxPwdAge";
        public static string SORT_RESPONSE_OID = "1.2.840.113556.1.4.474";
        public static string VLV_RESPONSE_OID = "2.16.840.1.113730.3.4.10";
    }

    /// <summary>
    /// Texts of the user detail page; the action labels are case labels, so they are constants.
    /// </summary>
    public static class Constants
    {
        public const string DetailListActions = "Actions";
        public const string DestructiveDelete = "Delete";
        public const string OptionsEditUsers = "Edit";
        public const string OptionsMoveUser = "Move";
        public const string Delete = "Delete";
        public const string AskMessage = "Do you really want to delete ";
        public const string PasswordNeverExpires = "Password never expires";
        public const string PasswordExpiresOn = "Password expires on ";
        public const string PurchaseNeeded = "This feature needs a purchased edition.";
    }

    /// <summary>
    /// Texts of the account page's alerts.
    /// </summary>
    public static class Constant
    {
        public static class Data
        {
            public static string showMessage = "Message";
            public static string showError = "Error";
            public static string OKWord = "OK";
            public static string AccountLockedWarningMsg = "The account is not locked.";
            public static string ModifyAccountSuccessMsg = "The account was modified.";
            public static string ModifyAcountErrorMsg = "The account could not be modified.";
        }
    }

    /// <summary>
    /// Store product ids of the professional edition.
    /// </summary>
    public static class ProductInfo
    {
        public static string SIGNIFY_PROF_MONTHLY = "branoza.professional.monthly";
        public static string SIGNIFY_PROF_YEARLY = "branoza.professional.yearly";
    }

    /// <summary>
    /// userAccountControl of a new computer account: WORKSTATION_TRUST_ACCOUNT (4096).
    /// </summary>
    public static class NetHelpers
    {
        public static string secNormalAccount = "4096";
    }
}

namespace branoza.Extensions
{
    /// <summary>
    /// Texts of the organizational unit detail page; the action labels are case labels, so they
    /// are constants.
    /// </summary>
    public static class Strings
    {
        public const string AlertTitle = "Delete";
        public const string Cancel = "Cancel";
        public const string DeleteOu = "Delete organizational unit";
        public const string MoveOu = "Move organizational unit";
        public const string Options = "Options";
        public const string OUDetailConfirmationTitle = "Do you really want to delete ";
    }
}

namespace branoza.Common
{
    /// <summary>
    /// Values the sign-in and organizational unit services read through GetAppConstants().
    /// </summary>
    public class AppConstants
    {
        public static AppConstants GetAppConstants()
        {
            return new AppConstants();
        }

        /// <summary>Separator between the user name and the naming context in a simple bind name.</summary>
        public string Comma = ",";
        /// <summary>Filter that matches any entry.</summary>
        public string DefaultNamingContext = "(objectClass=*)";
        /// <summary>The query policy under the configuration partition; {0} is the naming context.</summary>
        public string ConfigurationNamingContext = "CN=Default Query Policy,CN=Query-Policies,CN=Directory Service,CN=Windows NT,CN=Services,CN=Configuration,{0}";
        /// <summary>Organizational units whose name starts with {0} (the list's search text) or whose DN is {0} (detail, attributes).</summary>
        public string LdapFilterWithoutCriterions = "(&(objectClass=organizationalUnit)(|(ou={0}*)(distinguishedName={0})))";
        public string AlertName = "Error";
        public string AlertNameMessage = "Error: ";
        public string AlertOk = "OK";
    }
}

namespace Auto
{
    /// <summary>
    /// Texts of the onboarding slides.
    /// </summary>
    public static class Resources
    {
        public static string SlideOne = "Manage the users of your Active Directory from your phone.";
        public static string SlideTwo = "Create, move and delete groups, computers and organizational units.";
        public static string SlideThree = "Browse the directory tree and run reports.";
        public static string SlideFour = "Sign in to your directory server to get started.";
    }
}
