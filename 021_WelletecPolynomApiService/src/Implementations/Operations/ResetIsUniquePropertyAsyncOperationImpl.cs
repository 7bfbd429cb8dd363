/*
 * Runs an asynchronous operation that clears the unique flag of a contract property source. Create
 * resolves the source from the request's first parameter, builds the operation and returns its
 * data. The constructor builds the model's reset operation from a getter and a direct setter of
 * IsUnique, subscribes to it and copies its Max. OnEventProcessing then mirrors the model's
 * Current and Max onto this operation as progress. Execute runs the model operation inside the
 * concept logger's set-is-unique logging call.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Operations;

using System.Threading;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Implementations.Operations.Exceptions;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.AsyncOperations;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;

internal partial class ResetIsUniquePropertyAsyncOperationImpl : RealAsyncOperationImpl
{
    /// <summary>
    /// The wrapper-side source; the getter and setter passed to the model operation read and write
    /// its IsUnique.
    /// </summary>
    private readonly IContractPropertySource _contractPropertySource;
    private readonly IResetIsUniquePropertyAsyncOperation _modelAsyncOperation;
    /// <summary>
    /// Its token is the one passed to the model operation's Execute.
    /// </summary>
    private readonly CancellationTokenSource _cancellationTokenSource;

    public ResetIsUniquePropertyAsyncOperationImpl(ObjectManager objectManager, Welletec.Polynom.Api.IContractPropertySource contractPropertySource)
        : base(objectManager, Meta.ResetIsUniquePropertyAsyncOperation, false)
    {
        // The null-forgiving operator assumes that the API source has a wrapper.
        _contractPropertySource = contractPropertySource.WrapperContractPropertySource!;
        _modelAsyncOperation = objectManager.PropertiesModelRegistry.ContractsPackageRegistry.CreateResetIsUniquePropertyAsyncOperation(
            _contractPropertySource, () => _contractPropertySource.IsUnique, _contractPropertySource.SetIsUniqueDirectly);
        _cancellationTokenSource = new CancellationTokenSource();
        // Subscribing means later changes to the model operation's Current and Max reach
        // OnEventProcessing; Max is copied once here for the starting value.
        SubscribeTo(_modelAsyncOperation);
        Max = _modelAsyncOperation.Max;
    }

    protected override void OnEventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info,
        Event anEvent)
    {
        base.OnEventProcessing(publisher, subscriber, info, anEvent);
        // Events from any other publisher get only the base handling.
        if (!Equals(publisher, _modelAsyncOperation))
            return;

        if (anEvent is not PropertyChangedEvent propertyChangedEvent)
            return;

        switch (propertyChangedEvent.PropertyName)
        {
            case nameof(IAsyncOperation.Current):
                Current = _modelAsyncOperation.Current;
                break;

            case nameof(IAsyncOperation.Max):
                Max = _modelAsyncOperation.Max;
                break;
        }
    }

    public override void Execute()
    {
        // Nothing is done unless uniqueness is enabled for the source and the source is currently
        // unique.
        if (!_contractPropertySource.IsUniqueEnabled || !_contractPropertySource.IsUnique)
            return;

        // OperationAbortedException is swallowed, so an aborted run makes Execute return normally.
        try
        {
            // The two flags after the source are true, false here, the reverse of the set
            // operation's false, true; their meaning lies in the logger.
            ObjectManager.EventLoggersSource.ConceptLogger.LogSetIsUniqueAsync(
                () => { _modelAsyncOperation.Execute(_cancellationTokenSource.Token); },
                _contractPropertySource.Contract,
                _contractPropertySource,
                true,
                false
            );
        }
        catch (OperationAbortedException)
        {
        }
    }

    /// <summary>
    /// Создает асинхронную операцию
    /// </summary>
    /// <param name="sessionData">Данные сессии</param>
    /// <param name="objectData">Данные объекта операции</param>
    /// <param name="operationImpl">Реализация операции</param>
    public static void Create(SessionData sessionData, ApiObjectData objectData,
        SyncOverAsyncOperationImpl operationImpl)
    {
        // Parameter 0 of the request carries the contract property source's object data.
        var implContractPropertySource =
            sessionData.ObjectManager.GetObjectImpl<ContractPropertySourceImpl>((ApiObjectData)objectData.Parameters[0]);

        var operation = new ResetIsUniquePropertyAsyncOperationImpl(
            sessionData.ObjectManager, 
            implContractPropertySource.ContractPropertySource
        );
        
        // Create only builds the operation and returns its data; it does not call Execute.
        operationImpl.ReturnResult(operation.GetData());
    }
}
