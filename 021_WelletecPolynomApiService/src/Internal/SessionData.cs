/*
 * Holds one session's state: the constructor builds an ObjectManager that gets a reference back to
 * this session, and Open later connects it through a driver. Every derived property reads through
 * ObjectManager with null checks, so after Dispose they give null, Guid.Empty or false. Dispose
 * releases the object manager and then any attached storage tool.
 */
using Welletec.Polynom.Api.Service.Internal.StorageTool;
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Api;
using System;

namespace Welletec.Polynom.Api.Service.Internal;

class SessionData : IDisposable
{
    bool _disposed = false;

    public ObjectManager ObjectManager { get; private set; }
    public TransactionManager TransactionManager => ObjectManager?.TransactionManager;
    public ICoreObjectManager CoreObjectManager => ObjectManager?.CoreObjectManager;

    public IObjectSpace ObjectSpace => ObjectManager?.ObjectSpace;
    /// <summary>
    /// False when the manager is gone, when its object space is missing, or when that object space
    /// is not active.
    /// </summary>
    public bool IsValid => ObjectManager?.CoreObjectManager?.ObjectSpace()?.IsActive ?? false;

    public int Options { get; }
    public Guid Id => ObjectManager?.ObjectSpace?.Id ?? Guid.Empty;

    public ApiObjectIdentifier Identifier { get; set; }

    public StorageToolData StorageTool { get; set; }

    public SessionData(int options)
    {
        Options = options;
        ObjectManager = new(this);
    }

    public void Open(IDriver driver, ClientConnectionInfo clientConnectionInfo, SessionOptions sessionOptions)
    {
        ObjectManager.Open(driver, clientConnectionInfo, sessionOptions);
    }

    public void Dispose()
    {
        // A second Dispose call does nothing, so shared owners may each dispose.
        if (_disposed == true)
            return;

        _disposed = true;

        ObjectManager?.Dispose();
        ObjectManager = null;

        StorageTool?.Dispose();
        StorageTool = null;

        GC.SuppressFinalize(this);
    }
}
