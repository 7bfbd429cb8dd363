/*
 * Runs an asynchronous operation that makes a table property column unique within its table. The
 * constructor builds the model's set operation for IsUniqueInTable. When the column is already
 * unique, it also builds a reset operation for IsUnique. Execute runs the reset first and then the
 * set, unless the shared token was cancelled in between. Progress is the sum of both operations'
 * Current and Max, recomputed on each such change either one publishes. Setting Aborted to true
 * cancels that token.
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
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;

internal partial class SetIsUniqueInTablePropertyAsyncOperationImpl : RealAsyncOperationImpl
{
    /// <summary>
    /// Sets IsUniqueInTable through the column's getter and direct setter.
    /// </summary>
    private readonly ISetIsUniquePropertyAsyncOperation _setIsUniqueInTableModelAsyncOperation;
    /// <summary>
    /// Null when the column was not unique at construction; every use goes through ?. or a null
    /// check.
    /// </summary>
    private readonly IResetIsUniquePropertyAsyncOperation? _resetIsUniqueModelAsyncOperation;
    /// <summary>
    /// One token shared by both steps, cancelled from the Aborted setter.
    /// </summary>
    private readonly CancellationTokenSource _cancellationTokenSource;

    /// <summary>
    /// Builds the model's set step for the column, preceded by a reset of the column's uniqueness
    /// in the contract where it holds it.
    /// </summary>
    public SetIsUniqueInTablePropertyAsyncOperationImpl(ObjectManager objectManager, Welletec.Polynom.Api.ITablePropertyDefinitionColumn tablePropertyDefinitionColumn)
        : base(objectManager, Meta.SetIsUniqueInTablePropertyAsyncOperation, false)
    {
        var column = tablePropertyDefinitionColumn.GetWrapper<ITablePropertyDefinitionColumn>()!;
        var registry = objectManager.PropertiesModelRegistry.ContractsPackageRegistry;
        _setIsUniqueInTableModelAsyncOperation = registry.CreateSetIsUniquePropertyAsyncOperation(column,
            () => column.IsUniqueInTable, column.SetIsUniqueInTableDirectly);
        // Whether to reset is decided once, from IsUnique at construction; Execute does not check
        // it again.
        if (column.IsUnique)
            _resetIsUniqueModelAsyncOperation = registry.CreateResetIsUniquePropertyAsyncOperation(column,
                () => column.IsUnique, column.SetIsUniqueDirectly);
        _cancellationTokenSource = new CancellationTokenSource();
        SubscribeTo(_setIsUniqueInTableModelAsyncOperation);
        if (_resetIsUniqueModelAsyncOperation != null)
            SubscribeTo(_resetIsUniqueModelAsyncOperation);
        // Max is computed at once so the combined total is in place before any event arrives: set
        // Max 10 and reset Max 4 give 14, and with no reset it is 10.
        UpdateMax();
    }

    protected override void OnEventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info,
        Event anEvent)
    {
        base.OnEventProcessing(publisher, subscriber, info, anEvent);
        if (anEvent is not PropertyChangedEvent propertyChangedEvent)
            return;

        // Events from other publishers match neither branch and get only the base handling.
        if (Equals(publisher, _setIsUniqueInTableModelAsyncOperation))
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
        if (Equals(publisher, _resetIsUniqueModelAsyncOperation))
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
        // Current adds both steps so it runs over the combined range: reset done at 4 of 4 and set
        // at 3 of 10 give Current 7 of Max 14.
        Current = _setIsUniqueInTableModelAsyncOperation.Current + (_resetIsUniqueModelAsyncOperation?.Current ?? 0);
    }

    private void UpdateMax()
    {
        Max = _setIsUniqueInTableModelAsyncOperation.Max + (_resetIsUniqueModelAsyncOperation?.Max ?? 0);
    }

    public override void Execute()
    {
        // OperationAbortedException is swallowed, so an aborted run makes Execute return normally.
        try
        {
            var token = _cancellationTokenSource.Token;

            // The reset runs first, when there is one.
            _resetIsUniqueModelAsyncOperation?.Execute(token);

            // After an abort during the reset, the set step is not started.
            if (!token.IsCancellationRequested)
                _setIsUniqueInTableModelAsyncOperation.Execute(token);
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
        // Parameter 0 of the request carries the column's object data.
        var implTablePropertyDefinitionColumn =
            sessionData.ObjectManager.GetObjectImpl<TablePropertyDefinitionColumnImpl>((ApiObjectData)objectData.Parameters[0]);

        var operation = new SetIsUniqueInTablePropertyAsyncOperationImpl(
            sessionData.ObjectManager,
            implTablePropertyDefinitionColumn.TablePropertyDefinitionColumn
        );
        
        // Create only builds the operation and returns its data; it does not call Execute.
        operationImpl.ReturnResult(operation.GetData());
    }

    public override bool Aborted
    {
        get => base.Aborted;
        // The token is cancelled only when Aborted becomes true; setting false does not cancel it,
        // and a cancelled token stays cancelled.
        protected set
        {
            base.Aborted = value;
            if (Aborted)
                _cancellationTokenSource.Cancel();
        }
    }
}
