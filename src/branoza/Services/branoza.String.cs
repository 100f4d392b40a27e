/*
 * Static helpers for a directory client: two subscription flows through the in-app billing plugin,
 * converters for directory attribute values, and write wrappers over the shared LDAP connection.
 * The billing methods connect, buy or list subscriptions, and record the result in the static
 * branoza.App.isPurchased and isPurchasedComplete fields, which other code reads. The converters
 * turn raw text, bytes and tick counts into display strings, bit tests or LDAP lookups, and most
 * of them catch every exception and return a default instead of throwing. The modify, delete and
 * move wrappers act on branoza.App.Connection and show an alert on failure. All user-visible text
 * and many compared values come from StringTable.GetString2 and AppConfig.
 */
using Xamarin.Forms;
using System;
using System.IO;
using System.Security.Principal;
using System.Collections.Generic;
using System.Threading.Tasks;

using Novell.Directory.Ldap;

using Plugin.InAppBilling;
using System.Linq;

using Configuration;
using Resources;

namespace Branoza.Services
{
    /// <summary>
    /// All members are static and share no fields of their own, so calls can come in any order; the
    /// state they touch lives on branoza.App.
    /// </summary>
    class DirectoryHelper
    {
        /// <summary>
        /// Buys one subscription and maps the bought product to the two App purchase fields.
        /// Returns true only when a purchase object came back and was not pending; every failure
        /// path except the pending one clears both fields. The productId argument is passed to the
        /// store, but the mapping uses the product id on the returned purchase. The data argument
        /// is not read.
        /// </summary>
        public async static Task<bool> PurchaseProductAsync(string productId, string data)
        {
            var item = CrossInAppBilling.Current;

            try
            {
                // If the billing service cannot be reached, the user gets an alert and the method
                // returns before any purchase is attempted; the finally block still disconnects.
                var connected = await item.ConnectAsync(true);

                if (!connected)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(StringTable.GetString2(50024), StringTable.GetString2(50060), StringTable.GetString2(2670));

                    branoza.App.isPurchased = "";
                    branoza.App.isPurchasedComplete = "";
                    return false;
                }
                // A null result is treated as a cancelled or empty purchase: both fields are
                // cleared and false is returned without an alert.
                var purchase = await item.PurchaseAsync(productId, ItemType.Subscription);

                if (purchase == null)
                {
                    branoza.App.isPurchased = "";
                    branoza.App.isPurchasedComplete = "";
                    return false;
                }
                else
                {
                    // The pending check and the acknowledgement run only when the runtime platform
                    // equals this string-table entry.
                    if (Xamarin.Forms.Device.RuntimePlatform == StringTable.GetString2(6162))
                    {
                        // A pending payment returns false after an alert and leaves the two App
                        // fields as they were, unlike the other false paths.
                        if (purchase.State == PurchaseState.PaymentPending)
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(StringTable.GetString2(50124), StringTable.GetString2(50158), StringTable.GetString2(2670));

                            return false;
                        }
                        //Acknowledge the purchase (Required for Android. Otherwise, it will be cancelled)
                        if (!purchase.IsAcknowledged && purchase.State == PurchaseState.Purchased)
                        {
                            await item.AcknowledgePurchaseAsync(purchase.PurchaseToken);
                        }
                    }

                    // Three known product ids set the fields. The first sets both to entry 2336,
                    // the second sets both to entry 2356, and the third sets isPurchased to entry
                    // 2356 but isPurchasedComplete to entry 5786. Any other id clears both fields
                    // yet still returns true.
                    if (purchase.ProductId == StringTable.GetString2(708))
                    {
                        branoza.App.isPurchased = StringTable.GetString2(2336);
                        branoza.App.isPurchasedComplete = StringTable.GetString2(2336);
                    }
                    else if (purchase.ProductId == StringTable.GetString2(22928))
                    {
                        branoza.App.isPurchased = StringTable.GetString2(2356);
                        branoza.App.isPurchasedComplete = StringTable.GetString2(2356);
                    }
                    else if (purchase.ProductId == StringTable.GetString2(22486))
                    {
                        branoza.App.isPurchased = StringTable.GetString2(2356);
                        branoza.App.isPurchasedComplete = StringTable.GetString2(5786);
                    }
                    else
                    {
                        branoza.App.isPurchased = "";
                        branoza.App.isPurchasedComplete = "";
                    }

                    return true;

                }
            }
            catch (InAppBillingPurchaseException ex)
            {
                // Billing-specific errors and all other exceptions get the same handling: an alert
                // with the exception message, both fields cleared, and false.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(StringTable.GetString2(14162), ex.Message, StringTable.GetString2(2670));

                branoza.App.isPurchased = "";
                branoza.App.isPurchasedComplete = "";
                return false;

            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(StringTable.GetString2(14162), ex.Message, StringTable.GetString2(2670));

                branoza.App.isPurchased = "";
                branoza.App.isPurchasedComplete = "";
                return false;
            }
            finally
            {
                // Runs after every return above, including the early ones, so each call that
                // connects also disconnects.
                await item.DisconnectAsync();
            }
        }


        /// <summary>
        /// Restores the best subscription owned by the user, picks one purchase by a fixed product
        /// priority, and then sets the App fields with the same mapping as PurchaseProductAsync.
        /// The itemId and data arguments are not read. Returns false when no purchases exist, when
        /// the chosen purchase is in a cancelled, deferred, failed or refunded state, when its
        /// payment is pending, or on any exception.
        /// </summary>
        public async static Task<bool> RestorePurchasesAsync(string itemId, string data)
        {
            var item = CrossInAppBilling.Current;

            try
            {
                var connected = await item.ConnectAsync(true);

                if (!connected)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(StringTable.GetString2(50024), StringTable.GetString2(50060), StringTable.GetString2(2670));

                    branoza.App.isPurchased = "";
                    branoza.App.isPurchasedComplete = "";
                    return false;
                }
                // Only subscription purchases are listed; an empty list clears both fields and
                // returns false.
                var gettransactions = await item.GetPurchasesAsync(ItemType.Subscription);
                if (gettransactions.Count() > 0)
                {
                    InAppBillingPurchase[] pr = gettransactions.ToArray();
                    // index starts at 0, so the first purchase is the fallback when no product id
                    // in the list is recognized.
                    int index = 0;
                    // Priority is entry 22928 over entry 22486 over entry 708. A later 22928
                    // always takes the slot, while the others take it only if no higher one
                    // already holds it. Trace: ids [708, 22486] give index 0 after x=0, then index
                    // 1 at x=1 because pr[0] is not 22928, so 22486 is chosen.
                    for (int x = 0; x < pr.Count(); x++)
                    {
                        string productId = pr[x].ProductId;

                        if (productId == StringTable.GetString2(22928))
                        {
                            index = x;
                        }
                        else if (productId == StringTable.GetString2(22486) && pr[index].ProductId != StringTable.GetString2(22928))
                        {
                            index = x;
                        }
                        else if (productId == StringTable.GetString2(708) && pr[index].ProductId != StringTable.GetString2(22928) && pr[index].ProductId != StringTable.GetString2(22486))
                        {
                            index = x;
                        }
                    }

                    // Only the chosen purchase is checked. A rejected state clears both fields
                    // even if another, lower-priority purchase in the list is valid.
                    if (pr[index].State != PurchaseState.Canceled && pr[index].State != PurchaseState.Deferred && pr[index].State != PurchaseState.Failed && pr[index].State != PurchaseState.Refunded)
                    {
                        if (Xamarin.Forms.Device.RuntimePlatform == StringTable.GetString2(6162))
                        {
                            if (pr[index].State == PurchaseState.PaymentPending)
                            {
                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(StringTable.GetString2(50124), StringTable.GetString2(50518), StringTable.GetString2(2670));

                                return false;
                            }
                            //Acknowledge the purchase (Required for Android. Otherwise, it will be cancelled)
                            if (!pr[index].IsAcknowledged && pr[index].State == PurchaseState.Purchased)
                            {
                                await item.AcknowledgePurchaseAsync(pr[index].PurchaseToken);
                            }
                        }

                        // Same product-to-field mapping as the purchase flow, so both entry points
                        // leave the App fields in the same shape for the same product.
                        if (pr[index].ProductId == StringTable.GetString2(708))
                        {
                            branoza.App.isPurchased = StringTable.GetString2(2336);
                            branoza.App.isPurchasedComplete = StringTable.GetString2(2336);
                        }
                        else if (pr[index].ProductId == StringTable.GetString2(22928))
                        {
                            branoza.App.isPurchased = StringTable.GetString2(2356);
                            branoza.App.isPurchasedComplete = StringTable.GetString2(2356);
                        }
                        else if (pr[index].ProductId == StringTable.GetString2(22486))
                        {
                            branoza.App.isPurchased = StringTable.GetString2(2356);
                            branoza.App.isPurchasedComplete = StringTable.GetString2(5786);
                        }
                        else
                        {
                            branoza.App.isPurchased = "";
                            branoza.App.isPurchasedComplete = "";
                        }

                        return true;
                    }
                    else
                    {
                        branoza.App.isPurchased = "";
                        branoza.App.isPurchasedComplete = "";
                        return false;
                    }
                }
                else
                {
                    branoza.App.isPurchased = "";
                    branoza.App.isPurchasedComplete = "";
                    return false;
                }

            }
            catch (InAppBillingPurchaseException ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(StringTable.GetString2(14162), ex.Message.ToString(), StringTable.GetString2(2670));

                branoza.App.isPurchased = "";
                branoza.App.isPurchasedComplete = "";
                return false;
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(StringTable.GetString2(14162), ex.Message.ToString(), StringTable.GetString2(2670));

                branoza.App.isPurchased = "";
                branoza.App.isPurchasedComplete = "";
                return false;
            }
            finally
            {
                // Disconnects after every path, matching the connect at the start.
                await item.DisconnectAsync();
            }
        }

        /// <summary>
        /// Converts a tick count stored as text, measured from the epoch given by
        /// AppConfig.GetFileTimeEpoch, into a formatted date. A value equal to
        /// AppConfig.GetText55() maps to the fixed text entry 12230 instead. Null, empty, entry
        /// 3052, unparsable text or an out-of-range date all give an empty string, because the
        /// catch swallows the parse or AddTicks failure.
        /// </summary>
        public static string TicksToDateString(string value)
        {
            string _value = string.Empty;
            try
            {
                if (AppConfig.GetText55() == value)
                {
                    _value = StringTable.GetString2(12230);
                }
                else
                {
                    if (!string.IsNullOrEmpty(value) && value != StringTable.GetString2(3052))
                    {
                        // AddTicks counts in 100-nanosecond units, so the value 864000000000 moves
                        // the epoch forward by exactly one day.
                        DateTime startDate = AppConfig.GetFileTimeEpoch().AddTicks(long.Parse(value));
                        _value = startDate.ToString(AppConfig.GetText56());
                    }
                }
            }
            catch (Exception ex)
            { }
            return _value;
        }

        /// <summary>
        /// True only when the value equals AppConfig.GetText55(); the same comparison drives the
        /// special case in TicksToDateString.
        /// </summary>
        public static bool IsMatchingKey(string value)
        {
            bool _value = false;
            try
            {
                if (AppConfig.GetText55() == value)
                {
                    _value = true;
                }
            }
            catch (Exception ex)
            { }
            return _value;
        }

        /// <summary>
        /// Same conversion as TicksToDateString without the AppConfig.GetText55() special case, and
        /// with the same format string and empty-string fallbacks.
        /// </summary>
        public static string TicksToDateTimeString(string value)
        {
            string _value = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(value) && value != StringTable.GetString2(3052))
                {
                    DateTime startDate = AppConfig.GetFileTimeEpoch().AddTicks(long.Parse(value));
                    _value = startDate.ToString(AppConfig.GetText56());
                }
            }
            catch (Exception ex)
            { }
            return _value;
        }

        /// <summary>
        /// Re-formats a date string. The input must match AppConfig.GetDateTimeFormatUtc() exactly
        /// under the culture named by entry 49800, or the result is empty.
        /// </summary>
        public static string ParseDateString(string value)
        {
            string _value = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(value) && value != StringTable.GetString2(3052))
                {
                    _value = DateTime.ParseExact(value, AppConfig.GetDateTimeFormatUtc(), new System.Globalization.CultureInfo(StringTable.GetString2(49800))).ToString(AppConfig.GetText56());
                }
            }
            catch (Exception ex)
            { }
            return _value;
        }

        /// <summary>
        /// Splits the input on dots and rebuilds it with entry 49814 before every part and entry
        /// 17490 between parts. For "a.b" the result is entry 49814 + "a" + entry 17490 + entry
        /// 49814 + "b". Null or empty input gives an empty string.
        /// </summary>
        public static string FormatDottedName(string value)
        {
            string _value = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(value))
                {
                    string[] ips = value.Split('.');
                    for (int i = 0; i < ips.Length; i++)
                    {
                        if (i > 0)
                        {
                            _value = _value + StringTable.GetString2(17490);
                        }
                        _value = _value + StringTable.GetString2(49814) + ips[i];
                    }
                }

            }
            catch (Exception ex)
            { }
            return _value;
        }

        /// <summary>
        /// Reads a binary security identifier starting at byte offset 0 and returns its standard
        /// "S-1-..." text form. Null or malformed bytes make the constructor throw, which yields an
        /// empty string.
        /// </summary>
        public static string BytesToSid(byte[] value)
        {
            string _value = string.Empty;
            try
            {
                SecurityIdentifier sid = new SecurityIdentifier(value, 0);
                _value = sid.ToString();
            }
            catch (Exception ex)
            {
            }
            return _value;
        }

        /// <summary>The bits of a numeric attribute value; a missing value gives an empty string.</summary>
        public static string ToBinaryString(string value)
        {
            // int.Parse sits outside any try, so non-numeric or overflowing text throws to the
            // caller instead of returning empty.
            return string.IsNullOrEmpty(value) ? string.Empty : ToBinaryString(int.Parse(value));
        }

        /// <summary>
        /// Base-2 text without leading zeros. For example, 66048 gives "10000001000000000", which
        /// has 17 digits, so bit tests that index from the end only work when the string is long
        /// enough.
        /// </summary>
        public static string ToBinaryString(int value)
        {
            string _value = string.Empty;
            try
            {
                _value = Convert.ToString(value, 2);
            }
            catch (Exception ex)
            {
            }
            return _value;
        }

        /// <summary>
        /// Looks at the second character from the end, the bit with weight 2, of a string such as
        /// ToBinaryString returns. Returns false when that character equals entry 3058 and true
        /// otherwise. A string shorter than 2 characters or null throws inside the try and gives
        /// false.
        /// </summary>
        public static bool HasFlagAtOffset2(string value)
        {
            bool _value = false;
            try
            {
                _value = value.Substring(value.Length - 2, 1) == StringTable.GetString2(3058) ? false : true;
            }
            catch (Exception ex)
            {
            }
            return _value;
        }

        /// <summary>
        /// Looks at the 17th character from the end, the bit with weight 65536, and returns true
        /// when it equals entry 3058. Binary strings with fewer than 17 digits make Substring
        /// throw, which gives false.
        /// </summary>
        public static bool PasswordNeverExpires(string value)
        {
            bool _value = false;
            try
            {
                _value = value.Substring(value.Length - 17, 1) == StringTable.GetString2(3058) ? true : false;
            }
            catch (Exception ex)
            {
            }
            return _value;
        }

        /// <summary>
        /// Plain equality with entry 49824. A null value compares unequal and gives false without
        /// throwing.
        /// </summary>
        public static bool IsMatchValue(string value)
        {
            bool _value = false;
            try
            {
                _value = value == StringTable.GetString2(49824) ? true : false;
            }
            catch (Exception ex)
            {
            }
            return _value;
        }

        /// <summary>
        /// True only for exactly entry 3052, the same marker the date converters treat as having no
        /// value.
        /// </summary>
        public static bool IsEmptyValue(string value)
        {
            bool _value = false;
            try
            {
                _value = value == StringTable.GetString2(3052) ? true : false;
            }
            catch (Exception ex)
            {
            }
            return _value;
        }

        /// <summary>
        /// Checks the 7th character from the end, the bit with weight 64, against entry 3058.
        /// Strings shorter than 7 characters give false.
        /// </summary>
        public static bool HasFlagAtOffset7(string value)
        {
            bool _value = false;
            try
            {
                _value = value.Substring(value.Length - 7, 1) == StringTable.GetString2(3058) ? true : false;
            }
            catch (Exception ex)
            {
            }
            return _value;
        }

        /// <summary>
        /// Same tick arithmetic as TicksToDateString, but returns the DateTime itself.
        /// </summary>
        public static DateTime TicksToDateTime(string value)
        {
            // DateTime.Now is the fallback for empty, marker or unparsable input, so callers
            // cannot tell a failed parse from the current time.
            DateTime _value = DateTime.Now;
            try
            {
                if (!string.IsNullOrEmpty(value) && value != StringTable.GetString2(3052))
                {
                    _value = AppConfig.GetFileTimeEpoch().AddTicks(long.Parse(value));
                }
            }
            catch (Exception ex)
            {
            }
            return _value;
        }

        /// <summary>
        /// The inverse of TicksToDateTime: ticks elapsed since the epoch. A date one day after the
        /// epoch gives 864000000000, and dates before the epoch give negative values.
        /// </summary>
        public static long DateTimeToTicks(DateTime value)
        {
            long _value = default(long);
            try
            {
                _value = value.Ticks - AppConfig.GetFileTimeEpoch().Ticks;
            }
            catch (Exception ex)
            {
            }
            return _value;
        }

        /// <summary>
        /// Takes the text before the first comma, such as the first component of a distinguished
        /// name, and removes every occurrence of entry 40298 from it. For "first,second" the result
        /// is "first" with that entry stripped. A string without commas is used whole.
        /// </summary>
        public static string ExtractFirstRdnValue(string value)
        {
            string _value = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(value) && value.Length > 0)
                {
                    string[] _values = value.Split(',');
                    if (_values != null && _values.Length > 0)
                    {
                        _value = _values[0].Replace(StringTable.GetString2(40298), "");
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return _value;
        }

        /// <summary>
        /// Ignores its argument and returns a new empty list on every call, so callers can add to
        /// it freely.
        /// </summary>
        public static List<string> EmptyStringList(string value)
        {
            return new List<string>();
        }

        /// <summary>
        /// Like ExtractFirstRdnValue but keeps the first comma-separated piece unchanged.
        /// </summary>
        public static string FirstRdnComponent(string value)
        {
            string _value = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(value) && value.Length > 0)
                {
                    string[] _values = value.Split(',');
                    if (_values != null && _values.Length > 0)
                    {
                        _value = _values[0];
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return _value;
        }

        /// <summary>
        /// Returns the attribute's single string value, or null whenever the lookup or the read
        /// throws, for example on a null attribute set.
        /// </summary>
        public static string GetAttributeString(LdapAttributeSet attributeSet, string attributeName)
        {
            try
            {
                return attributeSet.GetAttribute(attributeName).StringValue;
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Binary counterpart of GetAttributeString, with the same null result on any exception.
        /// </summary>
        public static byte[] GetAttributeBytes(LdapAttributeSet attributeSet, string attributeName)
        {
            try
            {

                return attributeSet.GetAttribute(attributeName).ByteValue;
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Tests two adjacent bits of a binary string: the 13th character from the end (weight
        /// 4096) and then the 14th (weight 8192). The first match wins, giving entry 40246 or entry
        /// 40208; neither gives an empty string, and so does a string too short for the
        /// 13th-position test.
        /// </summary>
        public static string GetAccountTypeSuffix(string value)
        {
            string _value = string.Empty;
            try
            {
                _value = value.Substring(value.Length - 13, 1) == StringTable.GetString2(3058) ? StringTable.GetString2(40246) : (value.Substring(value.Length - 14, 1) == StringTable.GetString2(3058) ? StringTable.GetString2(40208) : "");
            }
            catch (Exception ex)
            {
            }
            return _value;
        }

        /// <summary>
        /// Applies one single-valued modification to entry dn over the shared
        /// branoza.App.Connection. The operation code is the caller's ldapModify, so the same
        /// method can add, delete or replace. Returns true only when Modify did not throw.
        /// </summary>
        public static bool ReplaceAttribute(string attributeName, string value, int ldapModify, string dn)
        {
            bool _successful = false;
            try
            {
                LdapAttribute attribute = new LdapAttribute(attributeName, value);
                LdapModification modification = new LdapModification(ldapModify, attribute);
                branoza.App.Connection.Modify(dn, modification);
                _successful = true;
            }
            catch (LdapException lEx)
            {
                // The alert is started but not awaited, so the method returns false while the
                // alert is still showing.
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(StringTable.GetString2(14162), lEx.Message, StringTable.GetString2(11086));
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(StringTable.GetString2(14162), ex.Message, StringTable.GetString2(11086));
            }
            return _successful;
        }

        /// <summary>
        /// Sends all modifications in a single Modify call on entry dn, unlike the single-attribute
        /// helpers. Failure handling is the same: an unawaited alert and false.
        /// </summary>
        public static bool ModifyEntry(LdapModification[] modifications, string dn)
        {
            bool _successful = false;
            try
            {
                branoza.App.Connection.Modify(dn, modifications);
                _successful = true;
            }
            catch (LdapException lEx)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(StringTable.GetString2(14162), lEx.Message, StringTable.GetString2(11086));
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(StringTable.GetString2(14162), ex.Message, StringTable.GetString2(11086));
            }
            return _successful;
        }

        /// <summary>
        /// Byte-array version of ReplaceAttribute for binary attributes, with identical failure
        /// handling.
        /// </summary>
        public static bool ReplaceBinaryAttribute(string attributeName, byte[] value, int ldapModify, string dn)
        {
            bool _successful = false;
            try
            {
                LdapAttribute attribute = new LdapAttribute(attributeName, value);
                LdapModification modification = new LdapModification(ldapModify, attribute);
                branoza.App.Connection.Modify(dn, modification);
                _successful = true;
            }
            catch (LdapException lEx)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(StringTable.GetString2(14162), lEx.Message, StringTable.GetString2(11086));
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(StringTable.GetString2(14162), ex.Message, StringTable.GetString2(11086));
            }
            return _successful;
        }

        /// <summary>
        /// Returns every value of a multi-valued attribute as strings, or null when the lookup or
        /// the read throws.
        /// </summary>
        public static string[] GetAttributeStrings(LdapAttributeSet attributeSet, string attributeName)
        {
            try
            {

                return attributeSet.GetAttribute(attributeName).StringValueArray;
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Maps seven known string-table ids to a code that ResolveProductKey consumes. Several
        /// inputs share one code: 49858 and 49936 both give 29380, 49884 and 46354 both give 28784,
        /// and 49910 and 49942 both give 28800. Anything else, null included, gives entry 49948.
        /// </summary>
        public static string MapSkuToCode(string value)
        {
            string _value = string.Empty;
            try
            {
                if (value == StringTable.GetString2(49832))
                {
                    _value = StringTable.GetString2(38618);
                }
                else if (value == StringTable.GetString2(49858))
                {
                    _value = StringTable.GetString2(29380);
                }
                else if (value == StringTable.GetString2(49884))
                {
                    _value = StringTable.GetString2(28784);
                }
                else if (value == StringTable.GetString2(49910))
                {
                    _value = StringTable.GetString2(28800);
                }
                else if (value == StringTable.GetString2(49936))
                {
                    _value = StringTable.GetString2(29380);
                }
                else if (value == StringTable.GetString2(46354))
                {
                    _value = StringTable.GetString2(28784);
                }
                else if (value == StringTable.GetString2(49942))
                {
                    _value = StringTable.GetString2(28800);
                }
                else
                {
                    _value = StringTable.GetString2(49948);
                }
            }
            catch (Exception ex)
            {
            }
            return _value;
        }

        /// <summary>
        /// Sorts the same seven ids into two groups: the first four give entry 28710, the last
        /// three give entry 28730, and any other value gives entry 49978.
        /// </summary>
        public static string MapSkuToGroup(string value)
        {
            string _value = string.Empty;
            try
            {
                if (value == StringTable.GetString2(49832) || value == StringTable.GetString2(49858) || value == StringTable.GetString2(49884) || value == StringTable.GetString2(49910))
                {
                    _value = StringTable.GetString2(28710);
                }
                else if (value == StringTable.GetString2(49936) || value == StringTable.GetString2(49942) || value == StringTable.GetString2(46354))
                {
                    _value = StringTable.GetString2(28730);
                }
                else
                {
                    _value = StringTable.GetString2(49978);
                }
            }
            catch (Exception ex)
            {
            }
            return _value;

        }

        /// <summary>
        /// Looks up an AppConfig setting from a code and a group, a 3-by-2 table covering Setting09
        /// to Setting14. For example, code 28784 in group 28710 gives Setting10. Any code or group
        /// outside the table leaves the result empty.
        /// </summary>
        public static string ResolveProductKey(string value, string category)
        {
            string _value = string.Empty;
            try
            {

                // Of the codes MapSkuToCode produces, 28784 and 28800 are handled here, along with
                // 28758; codes 38618 and 29380 fall through to an empty result.
                if (value == StringTable.GetString2(28758))
                {
                    if (category == StringTable.GetString2(28710))
                    {
                        _value = AppConfig.Setting09;
                    }
                    else if (category == StringTable.GetString2(28730))
                    {
                        _value = AppConfig.Setting12;
                    }
                }
                else if (value == StringTable.GetString2(28784))
                {
                    if (category == StringTable.GetString2(28710))
                    {
                        _value = AppConfig.Setting10;
                    }
                    else if (category == StringTable.GetString2(28730))
                    {
                        _value = AppConfig.Setting13;
                    }
                }
                else if (value == StringTable.GetString2(28800))
                {
                    if (category == StringTable.GetString2(28710))
                    {
                        _value = AppConfig.Setting11;
                    }
                    else if (category == StringTable.GetString2(28730))
                    {
                        _value = AppConfig.Setting14;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return _value;
        }

        /// <summary>
        /// Wraps photo bytes as an image source; null or zero-length arrays give null.
        /// </summary>
        public static ImageSource BytesToImageSource(byte[] photo)
        {
            var stream = photo;
            ImageSource _value = default(ImageSource);
            try
            {
                if (stream != null && stream.Length > 0)
                {
                    // The factory builds a new MemoryStream over the same array each time it is
                    // invoked, so the image can be read again. Changes made to the array later
                    // show up in the image.
                    _value = ImageSource.FromStream(() => new MemoryStream(stream));
                }
            }
            catch (Exception ex)
            {
            }
            return _value;
        }

        public static string StripDomainSuffix(string value)
        {
            string _value = value;
            try
            {
                string[] tokens = value.Split('@');
                if (tokens.Length > 1)
                {
                    _value = tokens[0];
                }
                else if (value.Contains(StringTable.GetString2(50008)))
                {
                    tokens = value.Split('\\');
                    // Only the second backslash-separated piece is kept. If the entry is present
                    // but there is no backslash, the index throws and the original value is
                    // returned.
                    _value = tokens[1];
                }
            }
            catch (Exception ex)
            {
            }
            return _value;
        }

        /// <summary>
        /// Replaces entry 17490 with entry 13678, splits on entry 50014 and concatenates the
        /// pieces, so the result is the replaced text with every 50014 occurrence removed. A null
        /// value gives an empty string.
        /// </summary>
        public static string JoinSplitLines(string value)
        {
            string _value = string.Empty;
            try
            {
                value = value.Replace(StringTable.GetString2(17490), StringTable.GetString2(13678));
                string[] tokens = value.Split(new string[] { StringTable.GetString2(50014) }, StringSplitOptions.None);
                if (tokens != null && tokens.Length > 0)
                {
                    foreach (string token in tokens)
                    {
                        string t = token.Replace(StringTable.GetString2(50014), "");
                        _value = _value + t;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return _value;
        }

        /// <summary>
        /// Deletes the entry through the shared connection. Returns true only when the server call
        /// did not throw; errors produce an unawaited alert.
        /// </summary>
        public static bool Delete(string distinguishedName)
        {
            bool successful = false;
            try
            {
                branoza.App.Connection.Delete(distinguishedName);
                successful = true;
            }
            catch (LdapException lEx)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(StringTable.GetString2(14162), lEx.Message, StringTable.GetString2(11086));
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(StringTable.GetString2(14162), ex.Message, StringTable.GetString2(11086));
            }
            return successful;
        }

        /// <summary>
        /// Renames an entry and moves it under newParentdn in one server call; deletOldRdn controls
        /// whether the old naming value stays on the entry. Failure handling matches Delete.
        /// </summary>
        public static bool Move(string olddn, string newRdn, string newParentdn, bool deletOldRdn)
        {
            bool successful = false;
            try
            {
                branoza.App.Connection.Rename(olddn, newRdn, newParentdn, deletOldRdn);
                successful = true;
            }
            catch (LdapException lEx)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(StringTable.GetString2(14162), lEx.Message, StringTable.GetString2(11086));
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(StringTable.GetString2(14162), ex.Message, StringTable.GetString2(11086));
            }
            return successful;
        }

        /// <summary>
        /// Drops the last '/'-separated segment and rejoins the rest with entry 15312. For example,
        /// "a/b/c" gives "a" + entry 15312 + "b". Input without '/' gives an empty string, and so
        /// does null or empty input.
        /// </summary>
        public static string RemoveLastPathSegment(string value)
        {
            string _value = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(value) && value.Length > 0)
                {
                    string[] _values = value.Split('/');
                    if (_values.Length > 0)
                    {
                        // Split always returns at least one element for non-empty text, so
                        // resizing to Length - 1 never goes negative here.
                        System.Array.Resize(ref _values, _values.Length - 1);
                        _value = string.Join(StringTable.GetString2(15312), _values);
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return _value;
        }
    }
}
