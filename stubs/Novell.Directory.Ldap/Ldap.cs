// Stand-in for Novell.Directory.Ldap (the LDAP client the app was written against; not served by
// any registry): the members the app calls, handing on to the served
// System.DirectoryServices.Protocols, so every call is real LDAP to the real server.
// Certificates: on Linux the served library checks them with libldap's own validation (the system
// trust store). UserDefinedServerCertValidationDelegate can be subscribed, but Linux cannot call
// it. Digest-MD5: the served library refuses it on Linux; that refusal is passed on as LdapException.
// A null DN goes out as the empty DN, so the server answers it (libldap would abort the process).
// Connected turns false once a request, or its own root DSE read, finds the server has dropped the connection, as the real client's reader does.
using System.Net;
using System.Net.Security;
using System.Text;
using Novell.Directory.Ldap.Controls;
using Novell.Directory.Ldap.Sasl;
using Novell.Directory.Ldap.Utilclass;
using Protocols = System.DirectoryServices.Protocols;

namespace Novell.Directory.Ldap
{
    public class LdapException : Exception
    {
        public LdapException(int resultCode, string serverMessage)
            : base(ResultCodeMessages.Get(resultCode) + " (" + resultCode + ")" + (string.IsNullOrEmpty(serverMessage) ? "" : ": " + serverMessage))
        {
            ResultCode = resultCode;
            LdapErrorMessage = string.IsNullOrEmpty(serverMessage) ? Message : serverMessage;
        }

        public int ResultCode { get; }

        /// <summary>The server's (or the client library's) own error text.</summary>
        public string LdapErrorMessage { get; }

        internal static LdapException From(Exception e) => e switch
        {
            LdapException own => own,
            Protocols.DirectoryOperationException op when op.Response != null => new LdapException((int)op.Response.ResultCode, op.Response.ErrorMessage ?? op.Message),
            Protocols.LdapException le => new LdapException(le.ErrorCode, le.ServerErrorMessage ?? le.Message),
            _ => new LdapException(80, e.Message),
        };
    }

    public class LdapAttribute
    {
        readonly List<byte[]> values = new List<byte[]>();

        public LdapAttribute(string name) { Name = name; }

        public LdapAttribute(string name, string value) : this(name) { values.Add(Encoding.UTF8.GetBytes(value)); }

        public LdapAttribute(string name, byte[] value) : this(name) { values.Add(value); }

        internal LdapAttribute(string name, IEnumerable<byte[]> all) : this(name) { values.AddRange(all); }

        public string Name { get; }

        public byte[] ByteValue => values.FirstOrDefault();

        public string StringValue => values.Count == 0 ? null : Encoding.UTF8.GetString(values[0]);

        public string[] StringValueArray => values.Select(v => Encoding.UTF8.GetString(v)).ToArray();

        internal Protocols.DirectoryAttribute ToDirectoryAttribute() => new Protocols.DirectoryAttribute(Name, values.ToArray<object>());

        internal Protocols.DirectoryAttributeModification ToModification(int op)
        {
            var m = new Protocols.DirectoryAttributeModification
            {
                Name = Name,
                Operation = op switch
                {
                    LdapModification.ADD => Protocols.DirectoryAttributeOperation.Add,
                    LdapModification.DELETE => Protocols.DirectoryAttributeOperation.Delete,
                    _ => Protocols.DirectoryAttributeOperation.Replace,
                },
            };
            foreach (var v in values) m.Add(v);
            return m;
        }
    }

    /// <summary>The attributes of an entry by name; names compare without case, as in LDAP.</summary>
    public class LdapAttributeSet : Dictionary<string, LdapAttribute>
    {
        public LdapAttributeSet() : base(StringComparer.OrdinalIgnoreCase) { }

        public void Add(LdapAttribute attribute) => this[attribute.Name] = attribute;

        public LdapAttribute GetAttribute(string name) => TryGetValue(name, out var a) ? a : null;
    }

    public class LdapEntry
    {
        readonly LdapAttributeSet attributes;

        public LdapEntry(string dn, LdapAttributeSet attributes)
        {
            Dn = dn;
            this.attributes = attributes ?? new LdapAttributeSet();
        }

        public string Dn { get; }

        public LdapAttribute GetAttribute(string name) => attributes.GetAttribute(name);

        public LdapAttributeSet GetAttributeSet() => attributes;
    }

    public class LdapModification
    {
        public const int ADD = 0;
        public const int DELETE = 1;
        public const int REPLACE = 2;

        public LdapModification(int op, LdapAttribute attr)
        {
            Op = op;
            Attribute = attr;
        }

        public int Op { get; }
        public LdapAttribute Attribute { get; }
    }

    public class LdapControl
    {
        readonly byte[] value;

        public LdapControl(string id, bool critical, byte[] value)
        {
            Id = id;
            Critical = critical;
            this.value = value;
        }

        public string Id { get; }
        public bool Critical { get; }

        public byte[] GetValue() => value;

        internal virtual Protocols.DirectoryControl ToDirectoryControl() => new Protocols.DirectoryControl(Id, value, Critical, true);
    }

    public class LdapSearchConstraints
    {
        LdapControl[] controls = Array.Empty<LdapControl>();

        public bool ReferralFollowing { get; set; }

        public void SetControls(LdapControl control) => controls = new[] { control };

        public void SetControls(LdapControl[] controls) => this.controls = controls ?? Array.Empty<LdapControl>();

        internal IEnumerable<LdapControl> Controls => controls;

        public object Clone() => new LdapSearchConstraints { ReferralFollowing = ReferralFollowing, controls = (LdapControl[])controls.Clone() };
    }

    public interface ILdapSearchResults
    {
        bool HasMore();
        LdapEntry Next();
    }

    /// <summary>
    /// The entries of one search, handed out one by one. An error the server ended the search with
    /// is thrown by Next after the entries it sent, as the app expects from a streaming client.
    /// Search continuation references (referrals) are not followed and not handed out.
    /// </summary>
    public class LdapSearchResults : ILdapSearchResults
    {
        readonly Queue<LdapEntry> entries;
        LdapException pending;

        internal LdapSearchResults(IEnumerable<LdapEntry> entries, LdapControl[] responseControls, LdapException pending)
        {
            this.entries = new Queue<LdapEntry>(entries);
            ResponseControls = responseControls;
            this.pending = pending;
        }

        public LdapControl[] ResponseControls { get; }

        public bool HasMore() => entries.Count > 0 || pending != null;

        public LdapEntry Next()
        {
            if (entries.Count > 0) return entries.Dequeue();
            var e = pending;
            pending = null;
            throw e ?? new LdapException(80, "No more search results");
        }
    }

    public class RootDseInfo
    {
        internal RootDseInfo(LdapEntry entry) { DefaultNamingContext = entry?.GetAttribute("defaultNamingContext")?.StringValue; }

        public string DefaultNamingContext { get; }
    }

    public class LdapConnection : IDisposable
    {
        public const int SCOPE_BASE = 0;
        public const int SCOPE_ONE = 1;
        public const int SCOPE_SUB = 2;
        public const int ScopeBase = SCOPE_BASE;
        public const int ScopeOne = SCOPE_ONE;
        public const int ScopeSub = SCOPE_SUB;

        Protocols.LdapConnection connection;

        /// <summary>In milliseconds.</summary>
        public int ConnectionTimeout { get; set; } = 30000;

        public bool SecureSocketLayer { get; set; }

        bool connected;

        /// <summary>
        /// False once the server has dropped the connection, as the real client's reader tells from
        /// the closed socket: here any request that failed with ServerDown (81), or a root DSE read now.
        /// </summary>
        public bool Connected
        {
            get
            {
                if (connected)
                {
                    try { GetRootDseInfo(); }
                    catch (LdapException) { }
                }
                return connected;
            }
        }

        public LdapSearchConstraints SearchConstraints { get; } = new LdapSearchConstraints();

        /// <summary>Can be subscribed; on Linux the served library validates certificates itself and never calls it.</summary>
#pragma warning disable CS0067
        public event RemoteCertificateValidationCallback UserDefinedServerCertValidationDelegate;
#pragma warning restore CS0067

        T Run<T>(Func<T> call)
        {
            if (connection == null) throw new LdapException(91, "Not connected");
            try { return call(); }
            catch (Exception e) when (e is Protocols.DirectoryException or ArgumentException or InvalidOperationException)
            {
                var error = LdapException.From(e);
                if (error.ResultCode == 81) connected = false;
                throw error;
            }
        }

        void Run(Action call) => Run(() => { call(); return 0; });

        /// <summary>Opens the connection with an anonymous bind, so the root DSE can be read before signing in.</summary>
        public void Connect(string host, int port)
        {
            // libldap would fall back to its default host; the real client cannot connect without one.
            if (string.IsNullOrWhiteSpace(host)) throw new LdapException(91, "No host to connect to");
            var c = new Protocols.LdapConnection(new Protocols.LdapDirectoryIdentifier(host, port))
            {
                AuthType = Protocols.AuthType.Anonymous,
                Timeout = TimeSpan.FromMilliseconds(ConnectionTimeout),
                AutoBind = false,
            };
            c.SessionOptions.ProtocolVersion = 3;
            c.SessionOptions.ReferralChasing = Protocols.ReferralChasingOptions.None;
            if (SecureSocketLayer) c.SessionOptions.SecureSocketLayer = true;
            connection = c;
            try
            {
                Run(() => c.Bind());
            }
            catch
            {
                connection = null;
                c.Dispose();
                throw;
            }
            connected = true;
        }

        public void StartTls() => Run(() => connection.SessionOptions.StartTransportLayerSecurity(null));

        public void StopTls() => Run(() => connection.SessionOptions.StopTransportLayerSecurity());

        public void Bind(string dn, string password) => Run(() =>
        {
            connection.AuthType = Protocols.AuthType.Basic;
            connection.Bind(new NetworkCredential(dn, password));
        });

        public void Bind(SaslDigestMd5Request request) => Run(() =>
        {
            connection.AuthType = Protocols.AuthType.Digest;
            connection.Bind(new NetworkCredential(request.AuthenticationId, request.Password, request.Realm));
        });

        public void Disconnect()
        {
            connection?.Dispose();
            connection = null;
            connected = false;
        }

        public void Dispose() => Disconnect();

        public RootDseInfo GetRootDseInfo()
        {
            var results = Search("", SCOPE_BASE, "(objectClass=*)", new[] { "defaultNamingContext" }, false, new LdapSearchConstraints());
            return new RootDseInfo(results.HasMore() ? results.Next() : null);
        }

        public ILdapSearchResults Search(string @base, int scope, string filter, string[] attrs, bool typesOnly, LdapSearchConstraints cons)
        {
            var request = new Protocols.SearchRequest(@base, filter, (Protocols.SearchScope)scope, attrs) { TypesOnly = typesOnly };
            foreach (var control in (cons ?? SearchConstraints).Controls)
                request.Controls.Add(control.ToDirectoryControl());

            Protocols.SearchResponse response;
            LdapException pending = null;
            try
            {
                response = (Protocols.SearchResponse)Run(() => connection.SendRequest(request));
            }
            catch (LdapException e)
            {
                // A search the server ended with an error may still carry the entries it sent.
                pending = e;
                response = null;
            }
            catch (Protocols.DirectoryOperationException e) when (e.Response is Protocols.SearchResponse partial)
            {
                pending = LdapException.From(e);
                response = partial;
            }

            var entries = new List<LdapEntry>();
            var controls = Array.Empty<LdapControl>();
            if (response != null)
            {
                foreach (Protocols.SearchResultEntry e in response.Entries)
                {
                    var set = new LdapAttributeSet();
                    foreach (Protocols.DirectoryAttribute a in e.Attributes.Values)
                        set.Add(new LdapAttribute(a.Name, (byte[][])a.GetValues(typeof(byte[]))));
                    entries.Add(new LdapEntry(e.DistinguishedName, set));
                }
                controls = response.Controls.Select(c => c is Protocols.SortResponseControl sort
                    ? new LdapSortResponse(c.Type, c.IsCritical, c.GetValue(), (int)sort.Result)
                    : new LdapControl(c.Type, c.IsCritical, c.GetValue())).ToArray();
            }
            return new LdapSearchResults(entries, controls, pending);
        }

        public void Add(LdapEntry entry) => Run(() => connection.SendRequest(
            new Protocols.AddRequest(entry.Dn ?? "", entry.GetAttributeSet().Values.Select(a => a.ToDirectoryAttribute()).ToArray())));

        public void Modify(string dn, LdapModification mod) => Modify(dn, new[] { mod });

        public void Modify(string dn, LdapModification[] mods) => Run(() => connection.SendRequest(
            new Protocols.ModifyRequest(dn ?? "", mods.Select(m => m.Attribute.ToModification(m.Op)).ToArray())));

        public void Delete(string dn) => Run(() => connection.SendRequest(new Protocols.DeleteRequest(dn ?? "")));

        public void Rename(string dn, string newRdn, string newParentdn, bool deleteOldRdn) => Run(() => connection.SendRequest(
            new Protocols.ModifyDNRequest(dn ?? "", newParentdn, newRdn ?? "") { DeleteOldRdn = deleteOldRdn }));
    }
}
