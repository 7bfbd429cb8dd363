/*
 * Holds the state of the partial ObjectManager class, which implements disposal, operation
 * management, client-mode control and protection-check callbacks.
 */
using Welletec.Polynom.Api.Service.Query;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Internal;

internal partial class ObjectManager : ICheckProtectionCallback, IDisposable, IOperationManager, IClientModeControl
{
    #region Fields
    /// <summary>
    /// Nullable, so any code that reads it must handle the case where no identifier is set.
    /// </summary>
    private ApiObjectIdentifier? _activeOperationId;
    private ClientType _clientType;
    private OperationDispatcher _dispatcher;
    private bool _disposed;
    private ExpressionDeserializer _expressionDeserializer;
    /// <summary>
    /// These are public mutable fields, not properties, so code outside the class can replace
    /// either object space.
    /// </summary>
    public IObjectSpace EventLogRecordsObjectSpace;
    public IObjectSpace ExternalAuthorizationObjectSpace;
    #endregion
}
