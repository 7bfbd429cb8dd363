/*
 * Exposes an IAsyncOperation through the API operation lifecycle. The first constructor registers
 * the operation with the ObjectManager, hooks the inner operation's five change events and reads
 * its initial result; from then on those events become progress broadcasts, result refreshes,
 * switch requests and subscription changes. The second constructor has no inner operation and
 * reports progress from Current and Max instead. Every event is broadcast through EnqueueEvent,
 * and OnRelease detaches the hooks.
 */
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Resources;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Operations
{
    /// <summary>
    /// Реализация API для настоящей асинхронной операции
    /// </summary>
    internal class RealAsyncOperationImpl : AsyncOperationImpl, ISwitchCallback
    {
        readonly ObjectManager _objectManager;
        /// <summary>
        /// Null when built by the second constructor; Percent and OnRelease check for that.
        /// </summary>
        readonly IAsyncOperation _asyncOperation;

        /// <summary>
        /// Конструктор <see cref="RealAsyncOperationImpl"/>
        /// </summary>
        public RealAsyncOperationImpl(ObjectManager objectManager, IAsyncOperation asyncOperation,
            ApiObjectIdentifier apiObjectIdentifier, bool canSwitchOnCurrentChanging = true,
                bool acceptMessages = false)
            : base(objectManager, apiObjectIdentifier, canSwitchOnCurrentChanging, acceptMessages)
        {
            _objectManager = objectManager;
            _asyncOperation = asyncOperation;

            NeedEvents = true; // Для полноценной работы с асинхрон операциями

            objectManager.AddOperation(this);

            Subscribe();

            // Read once here so that Result is set even when the inner operation already has a
            // result before ResultChanged fires.
            CalculateResult();
        }

        /// <summary>
        /// An operation the server runs itself, with no in-process operation behind it: its identifier
        /// is a new one of the meta's object type, and its progress is Current out of Max.
        /// </summary>
        public RealAsyncOperationImpl(ObjectManager objectManager, Welletec.Polynom.Api.Metadata.Metas.ApiObjectMeta objectMeta, bool isSafe,
            bool canSwitchOnCurrentChanging = true, bool acceptMessages = false)
            : base(objectManager, new ApiObjectIdentifier(objectMeta.ObjectType,
                    objectManager.PropertiesModelRegistry.CommonModelRegistry.ObjectIdGenerator.GetNextObjectId((int)objectMeta.ObjectType)),
                canSwitchOnCurrentChanging, acceptMessages)
        {
            _objectManager = objectManager;
            NeedEvents = true;
            objectManager.AddOperation(this);
        }

        private int _current;
        private int _max;

        /// <summary>
        /// Progress of an operation the server runs itself; each change is reported to the clients.
        /// </summary>
        protected int Current
        {
            get => _current;
            // Each assignment sends a progress event, so setting Max and then Current sends two
            // events.
            set { _current = value; AsyncOperationOnPercentChanged(); }
        }

        protected int Max
        {
            get => _max;
            set { _max = value; AsyncOperationOnPercentChanged(); }
        }

        /// <summary>
        /// Получен ли лок
        /// </summary>
        public bool ExternLockAcqured { get; set; }

        void CalculateResult()
        {
            // Runs again after Execute and on every ResultChanged, replacing Result with the
            // ObjectManager's data for the inner operation's current result.
            Result = _objectManager.GetData(GetResult(_asyncOperation));
        }

        IApiObject GetResult(IAsyncOperation asyncOperation)
        {
            // The explicit cast throws InvalidCastException when the operation is not an
            // IAsyncOperation<IApiObject>; only a null operation yields null.
            return ((IAsyncOperation<IApiObject>)asyncOperation)?.Result;
        }
        void Subscribe()
        {
            _asyncOperation.ResultChanged += AsyncOperationResultChanged;
            _asyncOperation.PercentChanged += AsyncOperationOnPercentChanged;
            _asyncOperation.SwitchChanged += AsyncOperationOnSwitchChanged;
            _asyncOperation.SubscribeToChanged += AsyncOperationOnSubscribeToChanged;
            _asyncOperation.UnsubscribeEventsChanged += AsyncOperationOnUnsubscribeEventsChanged;
        }

        void AsyncOperationResultChanged()
        {
            CalculateResult();
        }

        void AsyncOperationOnUnsubscribeEventsChanged()
        {
            UnsubscribeEvents();
        }

        void AsyncOperationOnSubscribeToChanged(IPublisher obj)
        {
            SubscribeTo(obj);
        }

        /// <summary>
        /// Попробовать переключить выполнение на текущую операцию
        /// </summary>
        public void Switch()
        {
            // Reads the volatile state without StateLocker; a switch is requested only while the
            // operation is running and only when the constructor allowed it.
            if (InnerOperationState == AsyncOperationState.Started && CanSwitchOnCurrentChanging)
            {
                ObjectManager.SwitchOperation(this);
            }
        }

        void AsyncOperationOnSwitchChanged()
        {
            Switch();
        }

        void AsyncOperationOnPercentChanged()
        {
            // Reports the current state together with the new percent, so progress during a run
            // arrives as Started events.
            EnqueueEvent(new AsyncOperationApiEvent(Id, (int)OperationState, Percent));
        }

        /// <inheritdoc />
        public override void OnRelease()
        {
            if (_asyncOperation == null)
                return;
            _asyncOperation.PercentChanged -= AsyncOperationOnPercentChanged;
            _asyncOperation.SwitchChanged -= AsyncOperationOnSwitchChanged;
            _asyncOperation.SubscribeToChanged -= AsyncOperationOnSubscribeToChanged;
            _asyncOperation.UnsubscribeEventsChanged -= AsyncOperationOnUnsubscribeEventsChanged;
            _asyncOperation.ResultChanged -= AsyncOperationResultChanged;
        }

        /// <summary>
        /// The inner operation's percent takes precedence; otherwise the value is Current*100/Max
        /// with integer division, so Current 30 and Max 120 give 25, and a Max of 0 or less gives
        /// 0.
        /// </summary>
        protected override int Percent => _asyncOperation?.Percent ?? (Max > 0 ? Current * 100 / Max : 0);

        protected override ApiObjectIdentifier GetOperationId()
        {
            // Because of this, Start sets the active operation to Empty both before and after the
            // run.
            return ApiObjectIdentifier.Empty;
        }

        public override void Execute()
        {
            _asyncOperation.Execute();
            // Refreshes Result once Execute returns.
            CalculateResult();
        }

        protected override void EnqueueEvent(AsyncOperationApiEvent apiEvent)
        {
            // Broadcast without checking NeedEvents.
            ObjectManager.EnqueueBroadcastEvent(apiEvent);
        }
    }
}
