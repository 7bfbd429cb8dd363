/*
 * Runs the model's reset of a table column's is-unique-in-table flag as an API operation and
 * mirrors its progress. The constructor builds the model operation with a getter and a direct
 * setter for the flag, subscribes to it and copies its Max. OnEventProcessing then copies Current
 * and Max whenever the model operation reports a change. Execute runs the model operation with a
 * cancellation token and treats an abort as a normal end.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Operations;

using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.AsyncOperations;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using System.Threading;

internal class ResetIsUniqueInTablePropertyAsyncOperationImpl : RealAsyncOperationImpl
{
    private readonly ITablePropertyDefinitionColumn _tablePropertyDefinitionColumn;
    private readonly IResetIsUniquePropertyAsyncOperation _modelAsyncOperation;
    /// <summary>
    /// Source of the token passed to the model operation in Execute.
    /// </summary>
    private readonly CancellationTokenSource _cancellationTokenSource;

    public ResetIsUniqueInTablePropertyAsyncOperationImpl(ObjectManager objectManager, Welletec.Polynom.Api.ITablePropertyDefinitionColumn tablePropertyDefinitionColumn)
        : base(objectManager, Meta.ResetIsUniquePropertyAsyncOperation, false)
    {
        _tablePropertyDefinitionColumn = tablePropertyDefinitionColumn.GetWrapper<ITablePropertyDefinitionColumn>()!;
        // The getter delegate reads the column's flag each time the model calls it, so it sees the
        // current value rather than one captured here.
        _modelAsyncOperation = objectManager.PropertiesModelRegistry.ContractsPackageRegistry.CreateResetIsUniquePropertyAsyncOperation(
            _tablePropertyDefinitionColumn, GetIsUniqueInTable, _tablePropertyDefinitionColumn.SetIsUniqueInTableDirectly);
        _cancellationTokenSource = new CancellationTokenSource();
        // The subscription routes the model operation's change events to OnEventProcessing. Max is
        // seeded here so it holds a value before the first change event arrives.
        SubscribeTo(_modelAsyncOperation);
        Max = _modelAsyncOperation.Max;
    }

    protected override void OnEventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event anEvent)
    {
        // Base handling runs for every event, but only property changes from this operation's own
        // model operation are mirrored.
        base.OnEventProcessing(publisher, subscriber, info, anEvent);
        if (Equals(publisher, _modelAsyncOperation))
        {
            if (anEvent is PropertyChangedEvent propertyChangedEvent)
            {
                switch (propertyChangedEvent.PropertyName)
                {
                    // Matched by property name, so changes to any other property are ignored.
                    case nameof(IAsyncOperation.Current):
                        Current = _modelAsyncOperation.Current;
                        break;
                    case nameof(IAsyncOperation.Max):
                        Max = _modelAsyncOperation.Max;
                        break;
                }
            }
        }
    }

    public override void Execute()
    {
        try
        {
            CancellationToken cancellationToken = _cancellationTokenSource.Token;
            // An OperationAbortedException from the model operation is swallowed, so an aborted
            // reset ends without error. Other exceptions propagate.
            _modelAsyncOperation.Execute(cancellationToken);
        }
        catch (Exceptions.OperationAbortedException)
        {
        }
    }

    public static void Create(SessionData sessionData, ApiObjectData objectData, SyncOverAsyncOperationImpl operationImpl)
    {
        var tablePropertyDefinitionColumnData = (ApiObjectData)objectData.Parameters[0];
        var tablePropertyDefinitionColumnImpl = sessionData.ObjectManager.GetObjectImpl<TablePropertyDefinitionColumnImpl>(tablePropertyDefinitionColumnData);

        // The column comes from the first request parameter. The constructor wraps it and builds
        // the model operation before the data is returned.
        var implementation = new ResetIsUniqueInTablePropertyAsyncOperationImpl(sessionData.ObjectManager, tablePropertyDefinitionColumnImpl.TablePropertyDefinitionColumn);

        operationImpl.ReturnResult(implementation.GetData());
    }

    private bool GetIsUniqueInTable()
    {
        return _tablePropertyDefinitionColumn.IsUniqueInTable;
    }
}
