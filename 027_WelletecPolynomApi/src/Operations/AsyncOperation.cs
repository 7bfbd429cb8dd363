using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Objects;

namespace Welletec.Polynom.Api.Operations
{
    /// <summary>
    /// Client copy of an operation that runs on the application server. Its state and percent come
    /// with AsyncStateChanged events; Finish is raised once the operation is done.
    /// </summary>
    internal class AsyncOperation : ApiObject, IAsyncOperation
    {
        public AsyncOperation(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        public AsyncOperationState OperationState { get; private set; }

        public int Percent { get; private set; }

        public bool IsRunning => OperationState == AsyncOperationState.Started;

        public bool IsDone => OperationIsDone(OperationState);

        /// <summary>Events of a real asynchronous operation go to the shared queue.</summary>
        public virtual bool IsAsync => true;

        public event NotifyAsyncOperationEventHandler Finish;

        /// <summary>An operation's data carries no object state: it is valid while it has its client.</summary>
        public override bool IsValid() => InnerProxyClient != null;

        public static bool OperationIsDone(AsyncOperationState state)
        {
            return state is AsyncOperationState.Aborted or AsyncOperationState.SuccessfullyFinished or AsyncOperationState.Error;
        }

        public void Start() => ProxyClient.StartAsyncOperation(this);

        public void Abort() => ProxyClient.AbortAsyncOperation(this);

        public void Wait() => ProxyClient.WaitAsyncOperation(this);

        public void RethrowException() => ProxyClient.AsyncOperationRethrowException(this);

        public override void OnEvent(ApiEvent apiEvent)
        {
            if (apiEvent is not AsyncOperationApiEvent operationEvent)
            {
                base.OnEvent(apiEvent);
                return;
            }

            OperationState = operationEvent.OperationState;
            Percent = operationEvent.Percent;
            OnPropertyChanged(nameof(OperationState));
            if (IsDone)
            {
                Finish?.Invoke(this, operationEvent);
            }
        }
    }

    /// <summary>An operation whose result object is fetched from the server once it is done.</summary>
    internal class AsyncOperation<T> : AsyncOperation, IAsyncOperation<T> where T : class, IApiObject
    {
        public AsyncOperation(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        public T Result => ProxyClient.GetAsyncOperationResult(this);
    }

    /// <summary>
    /// Server-side run of a synchronous call; the caller resumes it until it is done, and its
    /// events stay with the calling thread.
    /// </summary>
    internal class SyncOverAsyncOperation(ApiObjectMeta apiObjectMeta, int objectId) : AsyncOperation(apiObjectMeta, objectId)
    {
        public override bool IsAsync => false;
    }

    internal class AddCatalogRightAsyncOperation(ApiObjectMeta meta, int id) : AsyncOperation<IStructureRight>(meta, id);

    internal class AddReferenceRightAsyncOperation(ApiObjectMeta meta, int id) : AsyncOperation<IReferenceRight>(meta, id);

    internal class CreateTableAsyncOperation(ApiObjectMeta meta, int id) : AsyncOperation<ITable>(meta, id);

    internal class ChangeMeasureEntityOfPropertyDefinitionAsyncOperation(ApiObjectMeta meta, int id) : AsyncOperation(meta, id);

    internal class EvaluateFormulaAsyncOperation(ApiObjectMeta meta, int id) : AsyncOperation(meta, id);

    internal class LoadFullTextIndexAsyncOperation(ApiObjectMeta meta, int id) : AsyncOperation(meta, id);

    internal class RecalculateAllRightsAsyncOperation(ApiObjectMeta meta, int id) : AsyncOperation(meta, id);

    internal class RemoveCatalogRightAsyncOperation(ApiObjectMeta meta, int id) : AsyncOperation(meta, id);

    internal class RemoveReferenceRightAsyncOperation(ApiObjectMeta meta, int id) : AsyncOperation(meta, id);

    internal class ResetIsUniquePropertyAsyncOperation(ApiObjectMeta meta, int id) : AsyncOperation(meta, id);

    internal class SetContractPropertySourceDefaultMeasureUnitForAllValuesAsyncOperation(ApiObjectMeta meta, int id) : AsyncOperation(meta, id);

    internal class SetIsUniqueInTablePropertyAsyncOperation(ApiObjectMeta meta, int id) : AsyncOperation(meta, id);

    internal class SetIsUniquePropertyAsyncOperation(ApiObjectMeta meta, int id) : AsyncOperation(meta, id);

    internal class UpdateTableAsyncOperation(ApiObjectMeta meta, int id) : AsyncOperation(meta, id);
}
