/*
 * Runs an asynchronous operation that makes a contract property source unique. The constructor
 * builds the model's set operation for IsUnique. When the source is a table column that is already
 * unique in its table, it also builds a reset operation for IsUniqueInTable. Execute returns early
 * unless uniqueness is enabled and not yet set. It then runs the reset and then the set inside the
 * concept logger's set-is-unique logging call, skipping the set if the shared token was cancelled.
 * Progress is the sum of both operations' Current and Max, and setting Aborted to true cancels the
 * token.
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

internal partial class SetIsUniquePropertyAsyncOperationImpl : RealAsyncOperationImpl
{
    /// <summary>
    /// The wrapper-side source; the set operation reads and writes its IsUnique.
    /// </summary>
    private readonly IContractPropertySource _contractPropertySource;
    private readonly ISetIsUniquePropertyAsyncOperation _setIsUniqueModelAsyncOperation;
    /// <summary>
    /// Non-null only for a table column that was unique in its table at construction.
    /// </summary>
    private readonly IResetIsUniquePropertyAsyncOperation? _resetIsUniqueInTableModelAsyncOperation;
    private readonly CancellationTokenSource _cancellationTokenSource;

    /// <summary>
    /// Builds the model's set step, preceded by a reset of the column's uniqueness in its table
    /// where the source is a table column that holds it.
    /// </summary>
    public SetIsUniquePropertyAsyncOperationImpl(ObjectManager objectManager, Welletec.Polynom.Api.IContractPropertySource contractPropertySource)
        : base(objectManager, Meta.SetIsUniquePropertyAsyncOperation, false)
    {
        // The null-forgiving operator assumes that the API source has a wrapper.
        _contractPropertySource = contractPropertySource.WrapperContractPropertySource!;
        var registry = objectManager.PropertiesModelRegistry.ContractsPackageRegistry;
        _setIsUniqueModelAsyncOperation = registry.CreateSetIsUniquePropertyAsyncOperation(_contractPropertySource,
            () => _contractPropertySource.IsUnique, _contractPropertySource.SetIsUniqueDirectly);
        // The property pattern matches only a table column whose IsUniqueInTable is already true;
        // any other source gets no reset step.
        if (_contractPropertySource is Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyDefinitionColumn { IsUniqueInTable: true } column)
            _resetIsUniqueInTableModelAsyncOperation = registry.CreateResetIsUniquePropertyAsyncOperation(column,
                () => column.IsUniqueInTable, column.SetIsUniqueInTableDirectly);
        _cancellationTokenSource = new CancellationTokenSource();
        SubscribeTo(_setIsUniqueModelAsyncOperation);
        if (_resetIsUniqueInTableModelAsyncOperation != null)
            SubscribeTo(_resetIsUniqueInTableModelAsyncOperation);
        // Max is set before any event arrives: set Max 6 with no reset gives 6, and with a reset
        // of Max 2 it gives 8.
        UpdateMax();
    }

    protected override void OnEventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info,
        Event anEvent)
    {
        base.OnEventProcessing(publisher, subscriber, info, anEvent);
        if (anEvent is not PropertyChangedEvent propertyChangedEvent)
            return;

        // Events from other publishers match neither branch and get only the base handling.
        if (Equals(publisher, _setIsUniqueModelAsyncOperation))
        {
            switch (propertyChangedEvent.PropertyName)
            {
                case nameof(IAsyncOperation.Current):
                    UpdateCurrent();
                    break;

                case nameof(IAsyncOperation.Max):
                    UpdateMax();
                    break;
            }
        }

        // With no reset operation, Equals against a non-null publisher is false, so this branch is
        // skipped.
        if (Equals(publisher, _resetIsUniqueInTableModelAsyncOperation))
        {
            switch (propertyChangedEvent.PropertyName)
            {
                case nameof(IAsyncOperation.Current):
                    UpdateCurrent();
                    break;

                case nameof(IAsyncOperation.Max):
                    UpdateMax();
                    break;
            }
        }
    }

    private void UpdateCurrent()
    {
        // Current spans both steps: reset done at 2 of 2 and set at 1 of 6 give Current 3 of Max
        // 8.
        Current = _setIsUniqueModelAsyncOperation.Current + (_resetIsUniqueInTableModelAsyncOperation?.Current ?? 0);
    }

    private void UpdateMax()
    {
        Max = _setIsUniqueModelAsyncOperation.Max + (_resetIsUniqueInTableModelAsyncOperation?.Max ?? 0);
    }

    public override void Execute()
    {
        // The reverse of the reset operation's guard: returns at once when uniqueness is disabled
        // or the source is already unique.
        if (!_contractPropertySource.IsUniqueEnabled || _contractPropertySource.IsUnique)
            return;

        // OperationAbortedException is swallowed, so an aborted run makes Execute return normally.
        try
        {
            // Both steps run in a delegate passed to the logger with the contract and the source;
            // the trailing flags false, true are the reverse of the reset operation's.
            ObjectManager.EventLoggersSource.ConceptLogger.LogSetIsUniqueAsync(
                () =>
                {
                    var token = _cancellationTokenSource.Token;
                    _resetIsUniqueInTableModelAsyncOperation?.Execute(token);

                    // An abort during the table reset keeps the set step from starting.
                    if (!token.IsCancellationRequested)
                        _setIsUniqueModelAsyncOperation.Execute(token);
                },
                _contractPropertySource.Contract,
                _contractPropertySource,
                false,
                true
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

        var operation = new SetIsUniquePropertyAsyncOperationImpl(
            sessionData.ObjectManager, 
            implContractPropertySource.ContractPropertySource
        );
        
        // Create only builds the operation and returns its data; it does not call Execute.
        operationImpl.ReturnResult(operation.GetData());
    }

    public override bool Aborted
    {
        get => base.Aborted;
        protected set
        {
            // The token is cancelled only when Aborted becomes true; setting false does not cancel
            // it, and a cancelled token stays cancelled.
            base.Aborted = value;
            if (Aborted)
                _cancellationTokenSource.Cancel();
        }
    }
}
