// Stand-in for Novell.Directory.Ldap.Controls, Sasl, Asn1 and Utilclass: the request and response
// controls the app uses, turned into the served library's controls, and the BER the app encodes
// itself (see Ldap.cs for what this library stands in for).
using System.Formats.Asn1;
using Protocols = System.DirectoryServices.Protocols;

namespace Novell.Directory.Ldap.Controls
{
    public class LdapSortKey
    {
        public LdapSortKey(string key) { Key = key; }
        public string Key { get; }
    }

    public class LdapSortControl : LdapControl
    {
        readonly LdapSortKey[] keys;

        public LdapSortControl(LdapSortKey key, bool critical) : this(new[] { key }, critical) { }

        public LdapSortControl(LdapSortKey[] keys, bool critical) : base("1.2.840.113556.1.4.473", critical, null) { this.keys = keys; }

        /// <summary>
        /// Each key's text goes out whole as the attribute name, in ascending order. Novell's
        /// LdapSortKey reads a leading '-' as reverse order and a ':' as the start of a matching
        /// rule, but this stub does neither.
        /// </summary>
        internal override Protocols.DirectoryControl ToDirectoryControl() =>
            new Protocols.SortRequestControl(keys.Select(k => new Protocols.SortKey(k.Key, null, false)).ToArray()) { IsCritical = Critical };
    }

    public class LdapSortResponse : LdapControl
    {
        public LdapSortResponse(string id, bool critical, byte[] value, int resultCode) : base(id, critical, value) { ResultCode = resultCode; }
        public int ResultCode { get; }
    }

    public class LdapVirtualListControl : LdapControl
    {
        readonly int startIndex, beforeCount, afterCount, contentCount;

        public LdapVirtualListControl(int startIndex, int beforeCount, int afterCount, int contentCount) : base("2.16.840.1.113730.3.4.9", true, null)
        {
            this.startIndex = startIndex;
            this.beforeCount = beforeCount;
            this.afterCount = afterCount;
            this.contentCount = contentCount;
        }

        internal override Protocols.DirectoryControl ToDirectoryControl() =>
            new Protocols.VlvRequestControl(beforeCount, afterCount, startIndex) { EstimateCount = contentCount, IsCritical = Critical };
    }

    /// <summary>Reads the server's virtual list view response: target position, content count, result.</summary>
    public class LdapVirtualListResponse : LdapControl
    {
        public LdapVirtualListResponse(string id, bool critical, byte[] value) : base(id, critical, value)
        {
            var sequence = new AsnReader(value, AsnEncodingRules.BER).ReadSequence();
            FirstPosition = (int)sequence.ReadInteger();
            ContentCount = (int)sequence.ReadInteger();
            ResultCode = (int)sequence.ReadInteger(new Asn1Tag(UniversalTagNumber.Enumerated));
        }

        public int FirstPosition { get; }
        public int ContentCount { get; }
        public int ResultCode { get; }
    }
}

namespace Novell.Directory.Ldap.Sasl
{
    public class SaslDigestMd5Request
    {
        public SaslDigestMd5Request(string authenticationId, string password, string realm, string host)
        {
            AuthenticationId = authenticationId;
            Password = password;
            Realm = realm;
            Host = host;
        }

        public string AuthenticationId { get; }
        public string Password { get; }
        public string Realm { get; }
        public string Host { get; }
    }
}

namespace Novell.Directory.Ldap.Asn1
{
    public abstract class Asn1Object
    {
        internal abstract void Write(AsnWriter writer);
    }

    public class Asn1Integer : Asn1Object
    {
        readonly int value;
        public Asn1Integer(int value) { this.value = value; }
        internal override void Write(AsnWriter writer) => writer.WriteInteger(value);
    }

    public class Asn1OctetString : Asn1Object
    {
        readonly byte[] value;
        public Asn1OctetString(byte[] value) { this.value = value ?? Array.Empty<byte>(); }
        public Asn1OctetString(string value) : this(System.Text.Encoding.UTF8.GetBytes(value)) { }
        internal override void Write(AsnWriter writer) => writer.WriteOctetString(value);
    }

    public class Asn1Sequence : Asn1Object
    {
        readonly List<Asn1Object> items = new List<Asn1Object>();

        public void Add(Asn1Object item) => items.Add(item);

        internal override void Write(AsnWriter writer)
        {
            writer.PushSequence();
            foreach (var item in items) item.Write(writer);
            writer.PopSequence();
        }

        public byte[] GetEncoding(LberEncoder encoder)
        {
            var writer = new AsnWriter(AsnEncodingRules.BER);
            Write(writer);
            return writer.Encode();
        }
    }

    /// <summary>Selects BER, the encoding LDAP uses.</summary>
    public class LberEncoder { }
}

namespace Novell.Directory.Ldap.Utilclass
{
    /// <summary>The names of LDAP result codes, for exception messages.</summary>
    public static class ResultCodeMessages
    {
        public static string Get(int code) => Enum.IsDefined(typeof(Protocols.ResultCode), code)
            ? ((Protocols.ResultCode)code).ToString()
            : code switch { 49 => "InvalidCredentials", 81 => "ServerDown", 85 => "Timeout", 86 => "AuthUnknown", 91 => "ConnectError", _ => "LdapError" };
    }
}
