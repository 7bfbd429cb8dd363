using Welletec.Polynom.Api.Clients;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Resources;
using Welletec.Polynom.Common.Extensions;

namespace Welletec.Polynom.Api.Objects;

/// <summary>
/// A user's session on the application server. Its attributes are fetched like any object's;
/// Close ends the connection. The licences the session holds are kept on the client.
/// </summary>
internal class Session : ApiObject, ISession
{
    private readonly List<ILicense> _licenses = [];
    private readonly DeltaCache _deltaCache = new();
    private LicenseCollection _licenseCollection;
    private Guid _id;
    private bool _isExclusive;
    private bool _isActive = true;
    private ISessionObjects _objects;
    private ISecurityManager _securityManager;
    private IStorage _storage;
    private IFullTextIndex _fullTextIndex;
    private string _language;
    private ClientType _clientType;

    public Session(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }

    /// <summary>Ids of objects created on the client, such as collections and scopes.</summary>
    public IObjectIdGenerator ObjectIdGenerator { get; } = new ObjectIdGenerator();

    public Guid Id => RequestData(Meta.Session, Meta.IntfAbleToHaveId.Id, ref _id);

    public ClientType ClientType
    {
        get => _clientType;
        set
        {
            ProxyClient.SetClientType(this, value);
            _clientType = value;
        }
    }

    public ISessionMetadata Metadata => ProxyClient.SessionMetadata;

    public ISessionDefinition SessionDefinition { get; internal set; }

    public Guid SessionHash { get; set; }

    public ILicenseCollection Licenses => _licenseCollection ??= new LicenseCollection(this);

    internal IReadOnlyList<ILicense> InnerLicenses
    {
        get
        {
            lock (_licenses)
            {
                return _licenses.ToArray();
            }
        }
    }

    public event EventHandler Closed;

    public event EventHandler Faulted;

    public bool IsExclusive
    {
        get => RequestData(Meta.Session.IsExclusive, ref _isExclusive);
        set => SendData(Meta.Session.IsExclusive, ref _isExclusive, value);
    }

    /// <summary>True from the opening of the session until it is closed or faulted.</summary>
    public bool IsActive => _isActive;

    public ISessionObjects Objects => RequestData(Meta.Session.Objects, ref _objects);

    public ISecurityManager SecurityManager => RequestData(Meta.Session.SecurityManager, ref _securityManager);

    public IStorage Storage => RequestData(Meta.Session.Storage, ref _storage);

    public IFullTextIndex FullTextIndex => RequestData(Meta.Session.FullTextIndex, ref _fullTextIndex);

    public string Language
    {
        get => RequestData(Meta.Session.Language, ref _language);
        set => SendData(Meta.Session.Language, ref _language, value);
    }

    public IAsyncOperation LoadFullTextIndexAsync()
        => ProxyClient.Execute<IAsyncOperation, ISession>(this, Meta.Session.LoadFullTextIndexAsync);

    /// <summary>Ends the session: the connection to the server is closed and Closed is raised.</summary>
    public void Close()
    {
        DisposeProxyClient();
    }

    public void Dispose()
    {
        Close();
    }

    internal void OnClosed(EventArgs args)
    {
        _isActive = false;
        Closed?.Invoke(this, args ?? EventArgs.Empty);
    }

    internal void OnFaulted(EventArgs args)
    {
        _isActive = false;
        Faulted?.Invoke(this, args ?? EventArgs.Empty);
    }

    /// <summary>Adds the licence of the given kind, once.</summary>
    internal void AddDelta(DeltaDesc deltaDesc) => AddLicense(new DeltaInfo(deltaDesc));

    /// <summary>
    /// Answers the server's question whether the protected module may be used. Access is given
    /// only while an answer saying so is cached; otherwise it is refused with the licence message.
    /// </summary>
    internal void CheckDelta(Protection protection, ApiObjectIdentifier contextId)
    {
        var delta = (int)protection;
        if (!_deltaCache.TryGetData(delta, out var deltaData))
        {
            var message = ErrorStrings.ResourceManager.GetString("LicenceNotFound", ProxyClient.CurrentCultureInfo);
            _deltaCache.SetData(delta, message, false, DeltaCache.DefaultShortTimeSpan);
            _deltaCache.TryGetData(delta, out deltaData);
        }

        if (deltaData.Access)
        {
            AddLicense(new DeltaInfo(DeltaDesc.ClientDelta, protection));
        }
        else
        {
            ProxyClient.SetProtectionMessage(contextId, deltaData.Message);
        }

        ProxyClient.SendConfirmedAccess(protection, deltaData.Access);
    }

    internal string GetDeltaName(DeltaInfo deltaInfo)
        => ErrorStrings.ResourceManager.GetString(deltaInfo.ResourceName, ProxyClient.CurrentCultureInfo);

    /// <summary>Gives a module licence back to the server and drops it from the session.</summary>
    internal void ReleaseLicense(License license)
    {
        ProxyClient.ReleaseLicense(license.DltInfo.Protection);
        _deltaCache.RemoveData((int)license.DltInfo.Protection);
        lock (_licenses)
        {
            _licenses.Remove(license);
        }
    }

    private void AddLicense(DeltaInfo deltaInfo)
    {
        lock (_licenses)
        {
            if (_licenses.OfType<License>().Any(l => l.DltInfo.Desc == deltaInfo.Desc && l.DltInfo.Protection == deltaInfo.Protection))
            {
                return;
            }

            var license = new License(this, deltaInfo);
            license.DirectSetProxyClient(InnerProxyClient);
            _licenses.Add(license);
        }
    }

    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;

        if (Meta.IntfAbleToHaveId.Id.Match(Meta.Session, index))
        {
            _id = (Guid)value;
            return true;
        }

        if (Meta.Session.IsExclusive.Match(index))
        {
            _isExclusive = (bool)value;
            return true;
        }

        if (Meta.Session.Objects.Match(index))
        {
            _objects = (ISessionObjects)value;
            return true;
        }

        if (Meta.Session.SecurityManager.Match(index))
        {
            _securityManager = (ISecurityManager)value;
            return true;
        }

        if (Meta.Session.Storage.Match(index))
        {
            _storage = (IStorage)value;
            return true;
        }

        if (Meta.Session.FullTextIndex.Match(index))
        {
            _fullTextIndex = (IFullTextIndex)value;
            return true;
        }

        if (Meta.Session.Language.Match(index))
        {
            _language = (string)value;
            return true;
        }

        return false;
    }

    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
            return true;

        if (Meta.Session.IsExclusive.Match(index))
        {
            value = _isExclusive;
            return true;
        }

        if (Meta.Session.Language.Match(index))
        {
            value = _language;
            return true;
        }

        value = null;
        return false;
    }
}
