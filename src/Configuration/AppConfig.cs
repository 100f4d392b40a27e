/*
 * Holds the program's shared settings as static members: numeric and flag fields, string settings,
 * and private text fields, each looked up once through StringTable.GetString2 and returned
 * unchanged by a matching getter. One value, the default password, is cached in a field and also
 * kept in Xamarin.Essentials SecureStorage under the key given by string 6804. Each read of
 * DefaultPassword reloads it from storage before returning the field, and each write updates the
 * field and then starts a store to the same key. The public fields carry no locking or validation,
 * so whatever a caller assigns is what every later reader sees.
 */
using System;
using System.Security.Principal;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Essentials;
using Novell.Directory.Ldap;
using Novell.Directory.Ldap.Utilclass;
using Resources;

namespace Configuration
{
    /// <summary>
    /// Every member is static, so state set here is shared by the whole process. Static
    /// initializers run in textual order before first use, so an exception from
    /// StringTable.GetString2 in any of them would make every member of the class unusable through
    /// TypeInitializationException.
    /// </summary>
    internal class AppConfig
    {
        /// <summary>
        /// PrimaryCount and TertiaryCount both start at 389 and SecondaryCount at 636. They are
        /// public and mutable, and nothing here keeps them in step or checks their range.
        /// </summary>
        public static int PrimaryCount = 389;

        public static int SecondaryCount = 636;

        public static int TertiaryCount = 389;

        /// <summary>
        /// Nothing in this class reads TimeoutMs, IsDebugMode or IsTestMode, so their effect lies
        /// entirely with callers. The two flags stay false until something assigns them.
        /// </summary>
        public static int TimeoutMs = 30000;

        public static bool IsDebugMode = false;

        public static bool IsTestMode = false;
        /// <summary>
        /// Computed once at type initialization; being readonly and private, it can be reached only
        /// through GetBasePrefix.
        /// </summary>
        private static readonly string basePrefix = StringTable.GetString2(3070);

        /// <summary>
        /// Setting01 to Setting04 hold null until a caller assigns them, so any reader must allow
        /// for null.
        /// </summary>
        public static string Setting01 = null;

        public static string Setting02 = null;

        public static string Setting03 = null;

        public static string Setting04 = null;

        /// <summary>
        /// Never initialized here, so until assigned it holds default(DateTime), which is
        /// DateTime.MinValue with Kind Unspecified.
        /// </summary>
        public static DateTime StartDate;

        /// <summary>
        /// Unlike the private text fields, Setting05 to Setting07 are public and writable, so a
        /// caller may replace the looked-up string, and every later reader then sees the new value.
        /// </summary>
        public static string Setting05 = StringTable.GetString2(50754);

        public static string Setting06 = StringTable.GetString2(24256);

        public static string Setting07 = StringTable.GetString2(24400);
        /// <summary>
        /// Backing field for DefaultPassword. It starts null and changes only through the setter or
        /// when a load finds a stored value.
        /// </summary>
        private static string defaultPassword = null;

        /// <summary>
        /// Each text field is looked up once and never reassigned, so every call to its GetTextNN
        /// getter returns the same string instance.
        /// </summary>
        private static readonly string text01 = StringTable.GetString2(50780);

        private static readonly string text02 = StringTable.GetString2(50802);

        private static readonly string text03 = StringTable.GetString2(50810);

        private static readonly string text04 = StringTable.GetString2(50836);

        private static readonly string text05 = StringTable.GetString2(50844);

        private static readonly string text06 = StringTable.GetString2(50856);

        private static readonly string text07 = StringTable.GetString2(50872);

        private static readonly string text08 = StringTable.GetString2(50906);

        private static readonly string text09 = StringTable.GetString2(50920);

        private static readonly string text10 = StringTable.GetString2(50944);

        private static readonly string text11 = StringTable.GetString2(50962);

        private static readonly string text12 = StringTable.GetString2(50980);

        private static readonly string text13 = StringTable.GetString2(44962);

        private static readonly string text14 = StringTable.GetString2(45062);

        private static readonly string text15 = StringTable.GetString2(51010);

        private static readonly string text16 = StringTable.GetString2(51042);

        private static readonly string text17 = StringTable.GetString2(51080);

        private static readonly string text18 = StringTable.GetString2(51100);

        private static readonly string text19 = StringTable.GetString2(51126);

        private static readonly string text20 = StringTable.GetString2(51182);

        private static readonly string text21 = StringTable.GetString2(51212);

        private static readonly string text22 = StringTable.GetString2(51242);

        private static readonly string text23 = StringTable.GetString2(51248);

        private static readonly string text24 = StringTable.GetString2(51256);

        private static readonly string text25 = StringTable.GetString2(51264);

        private static readonly string text26 = StringTable.GetString2(51288);

        private static readonly string text27 = StringTable.GetString2(51326);

        private static readonly string text28 = StringTable.GetString2(51348);

        private static readonly string text29 = StringTable.GetString2(44334);

        private static readonly string text30 = StringTable.GetString2(44538);

        private static readonly string text31 = StringTable.GetString2(51372);

        private static readonly string text32 = StringTable.GetString2(51392);

        private static readonly string text33 = StringTable.GetString2(51416);

        private static readonly string text34 = StringTable.GetString2(51438);

        private static readonly string text35 = StringTable.GetString2(51478);

        private static readonly string text36 = StringTable.GetString2(51500);

        /// <summary>
        /// Built from key 31072, the same key text77 uses.
        /// </summary>
        private static readonly string text37 = StringTable.GetString2(31072);

        private static readonly string text38 = StringTable.GetString2(51530);

        private static readonly string text39 = StringTable.GetString2(51576);

        private static readonly string text40 = StringTable.GetString2(51608);

        private static readonly string text41 = StringTable.GetString2(51634);

        /// <summary>
        /// Built from key 51478, the same key as text35 and text79.
        /// </summary>
        private static readonly string text42 = StringTable.GetString2(51478);

        private static readonly string text43 = StringTable.GetString2(51666);

        private static readonly string text44 = StringTable.GetString2(51702);

        /// <summary>
        /// Built from key 51500, the same key as text36 and text76.
        /// </summary>
        private static readonly string text45 = StringTable.GetString2(51500);

        private static readonly string text46 = StringTable.GetString2(51726);

        private static readonly string text47 = StringTable.GetString2(51770);

        private static readonly string text48 = StringTable.GetString2(51806);

        private static readonly string text49 = StringTable.GetString2(51850);

        private static readonly string text50 = StringTable.GetString2(51884);

        private static readonly string text51 = StringTable.GetString2(51924);

        private static readonly string text52 = StringTable.GetString2(51960);

        private static readonly string text53 = StringTable.GetString2(52020);

        private static readonly string text54 = StringTable.GetString2(52062);

        private static readonly string text55 = StringTable.GetString2(52112);

        private static readonly string text56 = StringTable.GetString2(52154);

        private static readonly string text57 = StringTable.GetString2(52204);

        private static readonly string text58 = StringTable.GetString2(52246);

        /// <summary>
        /// Midnight of the first day of 1601, with Kind Unspecified, is the zero point that Windows
        /// FILETIME values count from in 100-nanosecond ticks. For example, adding
        /// TimeSpan.FromTicks(864000000000) to it gives the moment one day later.
        /// </summary>
        private static readonly DateTime fileTimeEpoch = new DateTime(1601, 1, 1);

        private static readonly string text59 = StringTable.GetString2(52270);

        private static readonly string text60 = StringTable.GetString2(52296);

        /// <summary>
        /// Built from key 44334, the same key text29 uses, so GetText61 and GetText29 are fed by
        /// the same lookup.
        /// </summary>
        private static readonly string text61 = StringTable.GetString2(44334);

        private static readonly string text62 = StringTable.GetString2(52368);

        private static readonly string text63 = StringTable.GetString2(39918);

        private static readonly string text64 = StringTable.GetString2(52384);

        private static readonly string text65 = StringTable.GetString2(52410);

        private static readonly string text66 = StringTable.GetString2(52444);

        private static readonly string text67 = StringTable.GetString2(52492);

        private static readonly string text68 = StringTable.GetString2(29408);

        private static readonly string text69 = StringTable.GetString2(52548);

        private static readonly string text70 = StringTable.GetString2(52570);

        private static readonly string text71 = StringTable.GetString2(52602);

        private static readonly string text72 = StringTable.GetString2(43302);

        private static readonly string text73 = StringTable.GetString2(52648);

        private static readonly string text74 = StringTable.GetString2(52678);

        /// <summary>
        /// Setting08 to Setting20 are public and writable like Setting05 to Setting07; reassigning
        /// one changes it for every later reader.
        /// </summary>
        public static string Setting08 = StringTable.GetString2(49832);

        public static string Setting09 = StringTable.GetString2(49858);

        public static string Setting10 = StringTable.GetString2(49884);

        public static string Setting11 = StringTable.GetString2(49910);

        public static string Setting12 = StringTable.GetString2(49936);

        public static string Setting13 = StringTable.GetString2(46354);

        public static string Setting14 = StringTable.GetString2(49942);

        public static string Setting15 = StringTable.GetString2(52704);

        public static string Setting16 = StringTable.GetString2(52754);

        public static string Setting17 = StringTable.GetString2(52808);

        public static string Setting18 = StringTable.GetString2(52870);

        public static string Setting19 = StringTable.GetString2(52918);

        public static string Setting20 = StringTable.GetString2(52970);

        /// <summary>
        /// Keys 51500, 31072 and 51478 repeat those of text36, text37 and text35. Only key 27948
        /// for text78 is new among these four.
        /// </summary>
        private static readonly string text76 = StringTable.GetString2(51500);

        private static readonly string text77 = StringTable.GetString2(31072);

        private static readonly string text78 = StringTable.GetString2(27948);

        private static readonly string text79 = StringTable.GetString2(51478);

        private static readonly string text80 = StringTable.GetString2(53030);

        private static readonly string text81 = StringTable.GetString2(53068);

        private static readonly string text82 = StringTable.GetString2(53108);

        private static readonly string text83 = StringTable.GetString2(53152);

        /// <summary>
        /// Gives the prefix computed at type initialization; calling it does no new lookup.
        /// </summary>
        public static string GetBasePrefix()
        {
            return basePrefix;
        }

        /// <summary>
        /// The attribute that holds an entry's GUID, the same name GetText28 gives.
        /// </summary>
        public static string GetGuidKey()
        {
            return GetText28();
        }

        /// <summary>
        /// The directory's generalized-time format, as in whenCreated, e.g. 20261213170305.0Z.
        /// </summary>
        public static string GetDateTimeFormatUtc()
        {
            // In this custom format, HH is the 24-hour clock, and ".0Z" is copied literally, so
            // the fraction is written as zero whatever the milliseconds are. Formatting does not
            // convert to UTC, so a caller must pass a UTC time for the trailing Z to be correct.
            return "yyyyMMddHHmmss.0Z";
        }

        /// <summary>
        /// The getter waits for it, so an exception it throws reaches the getter's try/catch.
        /// A null result, meaning nothing is stored, leaves the current field unchanged and never
        /// clears it.
        /// </summary>
        private static async Task LoadDefaultPassword()
        {
            // ConfigureAwait(false) lets the continuation run without the caller's synchronization
            // context. That matters because the getter blocks on this task with Wait.
            string stored = await SecureStorage.GetAsync(StringTable.GetString2(6804)).ConfigureAwait(false);
            if (stored != null)
            {
                defaultPassword = stored;
            }
        }

        /// <summary>
        /// The getter loads the stored value and returns it, so the first read after launch
        /// already gives a stored password.
        /// </summary>
        public static string DefaultPassword
        {
            get
            {
                // Any failure of the load is ignored, and the cached field is returned.
                try
                {
                    // Wait blocks the calling thread, whether or not it is the UI thread, until
                    // storage answers, and this happens on every read. A failure inside the task
                    // arrives wrapped in an AggregateException, which catch (Exception) still
                    // catches.
                    LoadDefaultPassword().Wait();
                }
                catch (Exception)
                {
                }
                // If nothing is stored, or the load failed, this is the value already cached: the
                // last one set or loaded, or null if neither has happened.
                return defaultPassword;
            }
            set
            {
                // The field is updated before storage is tried, so the cached value changes even
                // when storing fails.
                defaultPassword = value;
                try
                {
                    // The task that SetAsync returns is not awaited, so the setter returns before
                    // the write finishes. The catch sees only exceptions thrown while the write is
                    // being started.
                    SecureStorage.SetAsync(StringTable.GetString2(6804), defaultPassword);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// GetText01 through GetText83 each return their cached field without any new lookup. The
        /// numbering follows the fields, so there is no GetText75 because there is no text75.
        /// </summary>
        public static string GetText01()
        {
            return text01;
        }

        public static string GetText02()
        {
            return text02;
        }

        public static string GetText03()
        {
            return text03;
        }

        public static string GetText04()
        {
            return text04;
        }

        public static string GetText05()
        {
            return text05;
        }

        public static string GetText06()
        {
            return text06;
        }

        public static string GetText07()
        {
            return text07;
        }

        public static string GetText08()
        {
            return text08;
        }

        public static string GetText09()
        {
            return text09;
        }

        public static string GetText10()
        {
            return text10;
        }

        public static string GetText11()
        {
            return text11;
        }

        public static string GetText12()
        {
            return text12;
        }

        public static string GetText13()
        {
            return text13;
        }

        public static string GetText14()
        {
            return text14;
        }

        public static string GetText15()
        {
            return text15;
        }

        public static string GetText16()
        {
            return text16;
        }

        public static string GetText17()
        {
            return text17;
        }

        public static string GetText18()
        {
            return text18;
        }

        public static string GetText19()
        {
            return text19;
        }

        public static string GetText20()
        {
            return text20;
        }

        public static string GetText21()
        {
            return text21;
        }

        public static string GetText22()
        {
            return text22;
        }

        public static string GetText23()
        {
            return text23;
        }

        public static string GetText24()
        {
            return text24;
        }

        public static string GetText25()
        {
            return text25;
        }

        public static string GetText26()
        {
            return text26;
        }

        public static string GetText27()
        {
            return text27;
        }

        /// <summary>
        /// GetGuidKey forwards here, so the two getters return the same string.
        /// </summary>
        public static string GetText28()
        {
            return text28;
        }

        /// <summary>
        /// Returns the string from key 44334, the same value GetText61 returns.
        /// </summary>
        public static string GetText29()
        {
            return text29;
        }

        public static string GetText30()
        {
            return text30;
        }

        public static string GetText31()
        {
            return text31;
        }

        public static string GetText32()
        {
            return text32;
        }

        public static string GetText33()
        {
            return text33;
        }

        public static string GetText34()
        {
            return text34;
        }

        /// <summary>
        /// Returns the string from key 51478, as GetText42 and GetText79 do.
        /// </summary>
        public static string GetText35()
        {
            return text35;
        }

        /// <summary>
        /// Returns the string from key 51500, as GetText45 and GetText76 do.
        /// </summary>
        public static string GetText36()
        {
            return text36;
        }

        public static string GetText37()
        {
            return text37;
        }

        public static string GetText38()
        {
            return text38;
        }

        public static string GetText39()
        {
            return text39;
        }

        public static string GetText40()
        {
            return text40;
        }

        public static string GetText41()
        {
            return text41;
        }

        public static string GetText42()
        {
            return text42;
        }

        public static string GetText43()
        {
            return text43;
        }

        public static string GetText44()
        {
            return text44;
        }

        public static string GetText45()
        {
            return text45;
        }

        public static string GetText46()
        {
            return text46;
        }

        public static string GetText47()
        {
            return text47;
        }

        public static string GetText48()
        {
            return text48;
        }

        public static string GetText49()
        {
            return text49;
        }

        public static string GetText50()
        {
            return text50;
        }

        public static string GetText51()
        {
            return text51;
        }

        public static string GetText52()
        {
            return text52;
        }

        public static string GetText53()
        {
            return text53;
        }

        public static string GetText54()
        {
            return text54;
        }

        public static string GetText55()
        {
            return text55;
        }

        public static string GetText56()
        {
            return text56;
        }

        public static string GetText57()
        {
            return text57;
        }

        public static string GetText58()
        {
            return text58;
        }

        /// <summary>
        /// Returns the stored epoch with Kind Unspecified. A caller mixing it with UTC values must
        /// treat it as UTC itself.
        /// </summary>
        public static DateTime GetFileTimeEpoch()
        {
            return fileTimeEpoch;
        }

        public static string GetText59()
        {
            return text59;
        }

        public static string GetText60()
        {
            return text60;
        }

        public static string GetText61()
        {
            return text61;
        }

        public static string GetText62()
        {
            return text62;
        }

        public static string GetText63()
        {
            return text63;
        }

        public static string GetText64()
        {
            return text64;
        }

        public static string GetText65()
        {
            return text65;
        }

        public static string GetText66()
        {
            return text66;
        }

        public static string GetText67()
        {
            return text67;
        }

        public static string GetText68()
        {
            return text68;
        }

        public static string GetText69()
        {
            return text69;
        }

        public static string GetText70()
        {
            return text70;
        }

        public static string GetText71()
        {
            return text71;
        }

        public static string GetText72()
        {
            return text72;
        }

        public static string GetText73()
        {
            return text73;
        }

        public static string GetText74()
        {
            return text74;
        }

        /// <summary>
        /// GetText76 through GetText79 repeat values from the earlier getters, except GetText78,
        /// which returns the string from key 27948.
        /// </summary>
        public static string GetText76()
        {
            return text76;
        }

        public static string GetText77()
        {
            return text77;
        }

        public static string GetText78()
        {
            return text78;
        }

        public static string GetText79()
        {
            return text79;
        }

        public static string GetText80()
        {
            return text80;
        }

        public static string GetText81()
        {
            return text81;
        }

        public static string GetText82()
        {
            return text82;
        }

        /// <summary>
        /// Last getter, returning the string built from key 53152. Like the others, it does no new
        /// lookup.
        /// </summary>
        public static string GetText83()
        {
            return text83;
        }
    }
}
