/*
 * Runs one numbered operation of an entity as an API operation. The constructor keeps the entity's
 * identifier, the operation index and its parameters, and Execute finds the entity and lets it
 * carry out that index. The entity's code reads arguments through GetParam and its variants and
 * stores its answer with ReturnVoid or ReturnResult; Response later joins that answer with pending
 * events. A caller can block in Wait or Resume on an optional ManualResetEventSlim, which
 * AfterExecuteOverride sets when a run started through Start ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Resources;

namespace Welletec.Polynom.Api.Service.Implementations.Operations
{
    /// <summary>
    /// Реализация API для операции над сущностью
    /// </summary>
    internal class SyncOverAsyncOperationImpl : AsyncOperationImpl
    {
        readonly byte _operationIndex;
        /// <summary>
        /// Set only through the Response setter, and null until the operation returns.
        /// </summary>
        ApiResponse _response;
        readonly ApiObjectIdentifier _objectIdentifier;
        readonly ManualResetEventSlim _waitEvent;
        EntityImpl _entityImpl;

        /// <summary>
        /// Конструктор <see cref="SyncOverAsyncOperationImpl"/>
        /// </summary>
        public SyncOverAsyncOperationImpl(ObjectManager objectManager, ApiObjectIdentifier objectIdentifier,
            ApiObjectData operationData, ApiObjectIdentifier syncOverAsyncOperationId,
                ManualResetEventSlim waitEvent = null)
            : base(objectManager, syncOverAsyncOperationId)
        {
            // An empty target identifier is rejected with ArgumentNullException.
            if (objectIdentifier.IsEmpty)
                throw new ArgumentNullException(nameof(objectIdentifier));

            _operationIndex = operationData.OperationIndex;
            Parameters = operationData.Parameters;
            _objectIdentifier = objectIdentifier;
            _waitEvent = waitEvent;
        }

        /// <inheritdoc />
        public ApiResponse Response
        {
            get
            {
                // Reading before ReturnVoid or ReturnResult has been called throws.
                if (_response == null)
                    throw new InvalidOperationException(ErrorStrings.OperationResultMissing);

                // Each read builds a new response that merges the stored events with whatever
                // GetApiEvents returns at that moment.
                return new ApiResponse(
                    _response.State, ApiEvent.UnionEvents(_response.Events, GetApiEvents()), _response.RetVal);
            }
            private set
            {
                if (value == null)
                    throw new InvalidOperationException(ErrorStrings.OperationResultCannotBeNull);

                // The return value is post-processed once, when it is stored.
                _response = new ApiResponse(
                    value.State, value.Events, ObjectManager.PostprocessReturnValue(value.RetVal));
            }
        }

        /// <inheritdoc />
        public IReadOnlyList<object> Parameters { get; }

        EntityImpl Entity
        {
            get
            {
                // Resolved and validated on first use only; later calls return the cached object,
                // and CheckTargetObject and Execute validate it again themselves.
                if (_entityImpl != null)
                    return _entityImpl;

                _entityImpl = ObjectManager.GetObjectImpl<EntityImpl>(_objectIdentifier);
                _entityImpl.EnsureValid(StringResources.OperationObject);
                return _entityImpl;
            }
        }

        /// <inheritdoc />
        public IReadOnlyList<ApiEvent> GetApiEvents()
        {
            return ApiEvent.UnionEvents(ObjectManager.DequeueEvents(Id), ObjectManager.DequeueCallbackEvents());
        }

        protected override ApiObjectIdentifier GetOperationId()
        {
            return Id;
        }

        /// <inheritdoc />
        public override void OnRelease()
        {
            // This operation's queued events are cleared before the base hook runs.
            ObjectManager.ClearEvents(Id);
            base.OnRelease();
        }

        protected override void CheckTargetObject()
        {
            // Called from BeforeExecute, so only Start performs this check.
            Entity.EnsureValid(StringResources.TargetObject, _objectIdentifier);
        }

        public override void Execute()
        {
            var culture = ObjectManager.FullMdmRegistry.CurrentCultureInfo;
            // The entity's code runs with the registry's current culture, and the thread keeps
            // that culture afterwards.
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            bool result;
            try
            {
                Entity.EnsureValid(StringResources.Object);
                // The manual realization is tried first; ExecuteOperation runs only when it
                // returns false.
                result = Entity.ExecuteOperationManualRealization(this, _operationIndex) ||
                    Entity.ExecuteOperation(this, _operationIndex);
            }
            catch(Exception)
            {
                // Logged with the entity and index and rethrown unchanged, so Start or StartDirect
                // records it.
                GlobalServiceData.LogWarn($"Operation ({Entity}, index={_operationIndex}) raise exception.");
                throw;
            }

            // When neither path knows the index, the caller records this exception and the run
            // ends in Error.
            if (!result)
                throw new ArgumentOutOfRangeException($"{this}.Execute : unknown operation ({Entity}, index={_operationIndex}).");
        }

        /// <summary>
        /// Попытаться получить состояние операции
        /// </summary>
        /// <param name="data">Данные з результатом, если операция выполнена</param>
        public AsyncOperationState TryGetOperationState(out ApiObjectData data)
        {
            lock (StateLocker)
            {
                var state = InnerOperationState;
                switch (state)
                {
                    case AsyncOperationState.Unknown:
                    case AsyncOperationState.Started:
                    case AsyncOperationState.Error:
                        // Turns event queuing on for later state changes; data is returned only
                        // for Unknown, Started and Error, and is null for the finished states.
                        NeedEvents = true;
                        data = GetData();
                        break;
                    default:
                        data = null;
                        break;
                }

                return state;
            }
        }

        /// <inheritdoc />
        protected override void EnqueueEvent(AsyncOperationApiEvent apiEvent)
        {
            // Events sent before NeedEvents is on, such as the Started event of a run nobody has
            // polled, are dropped.
            if (NeedEvents)
                ObjectManager.EnqueueEvent(apiEvent);
        }

        /// <inheritdoc />
        public override void Wait(TimeSpan timeout)
        {
            switch (OperationState)
            {
                case AsyncOperationState.Unknown:
                case AsyncOperationState.Started:
                    // Returns after the timeout without reporting it, and returns at once when no
                    // wait event was given or the event is already set; finished states never
                    // block.
                    if (_waitEvent != null && !_waitEvent.IsSet)
                        _waitEvent.Wait(timeout);

                    break;
                case AsyncOperationState.Error:
                case AsyncOperationState.Aborted:
                case AsyncOperationState.SuccessfullyFinished:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <inheritdoc />
        public T GetParamImpl<T>(int parameterIndex)
            where T : class, IEntityImpl => ObjectManager.GetObjectImpl<T>(
                GetParam<ApiObjectData>(parameterIndex), true);

        /// <inheritdoc />
        public IEnumerable<T> GetParamImpls<T>(int parameterIndex) where T : class, IEntityImpl =>
            GetParam<IReadOnlyCollection<ApiObjectData>>(parameterIndex)
                .Select(t => ObjectManager.GetObjectImpl<T>(t, true));

        /// <inheritdoc />
        public T GetParam<T>(int parameterIndex) =>
            (T)Parameters[parameterIndex];

        /// <inheritdoc />
        public bool TryGetParam<T>(int parameterIndex, out T value)
        {
            // A null parameter fails the type test, so the method yields false and default(T).
            if (Parameters[parameterIndex] is T param)
            {
                value = param;
                return true;
            }

            value = default(T);
            return false;
        }

        /// <inheritdoc />
        public bool ReturnVoid()
        {
            // Stores an OK response with no value through the Response setter.
            Response = new ApiResponse(ApiResponse.StateOk);
            return true;
        }

        /// <inheritdoc />
        public bool ReturnResult(object obj)
        {
            Response = new ApiResponse(ApiResponse.StateOk, null, obj);
            return true;
        }

        /// <summary>
        /// Возобновить
        /// </summary>
        public void Resume()
        {
            lock (StateLocker)
            {
                var state = InnerOperationState;
                switch (state)
                {
                    case AsyncOperationState.Unknown:
                    case AsyncOperationState.Started:
                        // Rearms the event so that the Wait below blocks until the run ends or
                        // StopWait is called.
                        _waitEvent?.Reset();
                        break;
                    case AsyncOperationState.Error:
                    case AsyncOperationState.Aborted:
                    case AsyncOperationState.SuccessfullyFinished:
                        return;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            // Waits outside StateLocker because AfterExecuteDirect needs that lock to set the
            // final state; waiting inside it would hold the finishing run back for up to 10
            // seconds.
            Wait(TimeSpan.FromSeconds(10));
        }

        /// <inheritdoc />
        public override void StopWait()
        {
            _waitEvent?.Set();
        }

        protected override void AfterExecuteOverride()
        {
            // StartDirect does not call this hook, so after a direct run waiters are released only
            // by their timeout or by an explicit StopWait.
            StopWait();
        }
    }
}
