/*
 * Base class for API operations, driving each run through the states Unknown and Started and then
 * to Error, Aborted or SuccessfullyFinished, with each change reported as an
 * AsyncOperationApiEvent through the subclass's EnqueueEvent. Start is the full path: it announces
 * Started, checks the target, marks the operation as active in the ObjectManager, runs Execute and
 * then Calculate, and finally records the outcome and calls AfterExecuteOverride. StartDirect runs
 * Execute with only the state bookkeeping. Failures are stored in Exception rather than thrown,
 * and subclasses supply Execute, EnqueueEvent and GetOperationId.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Resources;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Concurrency.Exceptions;
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Core.Exceptions;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Welletec.Polynom.Api.Service.Implementations.Operations
{
    /// <summary>
    /// Реализация API для асинхронной операции
    /// </summary>
    internal abstract class AsyncOperationImpl : ISubscriber
    {
        /// <summary>
        /// Written only under StateLocker, and volatile so that reads without the lock, as in
        /// RealAsyncOperationImpl.Switch, still see the latest value.
        /// </summary>
        protected volatile AsyncOperationState InnerOperationState;
        /// <summary>
        /// Held across each pair of steps that queues a state event and sets the state, so
        /// OperationState returns the state from before or after the pair, never from between.
        /// </summary>
        protected readonly object StateLocker = new object();

        protected AsyncOperationImpl(ObjectManager objectManager, ApiObjectIdentifier id,
            bool canSwitchOnCurrentChanging = true, bool acceptMessages = false)
        {
            Id = id;
            ObjectManager = objectManager;
            CanSwitchOnCurrentChanging = canSwitchOnCurrentChanging;
            Percent = 0;

            // Otherwise EventProcessing stays null, so OnEventProcessing is not wired and
            // UnsubscribeEvents does nothing.
            if (acceptMessages)
            {
                EventProcessing = OnEventProcessing;
            }
        }

        /// <inheritdoc />
        public ApiObjectIdentifier Id { get; }

        /// <inheritdoc />
        public virtual bool Aborted { get; protected set; }

        /// <inheritdoc />
        public bool Acqured { get; set; }

        /// <inheritdoc />
        public bool Started { get; private set; }

        /// <inheritdoc />
        public ObjectManager ObjectManager { get; }

        /// <inheritdoc />
        protected bool CanSwitchOnCurrentChanging { get; }

        /// <inheritdoc />
        public Exception Exception { get; private set; }

        /// <inheritdoc />
        protected virtual int Percent { get; }

        /// <inheritdoc />
        public object Result { get; protected set; }

        /// <inheritdoc />
        public AsyncOperationState OperationState
        {
            get
            {
                lock (StateLocker)
                {
                    return InnerOperationState;
                }
            }
        }

        /// <summary>
        /// Lets a subclass's EnqueueEvent decide whether to queue; AfterExecuteDirect forces it on
        /// before it reports an error.
        /// </summary>
        protected bool NeedEvents { get; set; }

        protected virtual void OnEventProcessing(
            IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event anEvent)
        {
        }

        /// <inheritdoc />
        public void Reset()
        {
            // Exception is cleared only by the next run, and Result and Started keep their values.
            Aborted = false;
            lock (StateLocker)
            {
                InnerOperationState = AsyncOperationState.Unknown;
            }
        }

        /// <summary>
        /// Clears what an earlier run left behind, so an Abort called before Start is discarded;
        /// the Started event carries the current Percent.
        /// </summary>
        void BeforeExecute()
        {
            Aborted = false;
            Exception = null;
            lock (StateLocker)
            {
                EnqueueEvent(
                    new AsyncOperationApiEvent(Id, (int)AsyncOperationState.Started, Percent));
                InnerOperationState = AsyncOperationState.Started;
            }

            // Runs inside Start's try block, so a failed target check is stored in Exception,
            // Execute is skipped and the run ends in Error.
            CheckTargetObject();
        }

        /// <summary>
        /// Проверка, что можно выполнять операцию над целевым объектом
        /// </summary>
        protected virtual void CheckTargetObject()
        {
        }

        void AfterExecute()
        {
            // The final state is set before the subclass hook runs, so anything the hook releases,
            // such as a waiter in SyncOverAsyncOperationImpl, sees the terminal state.
            AfterExecuteDirect();
            AfterExecuteOverride();
        }

        protected virtual void AfterExecuteOverride()
        {
        }

        /// <inheritdoc />
        public void Start()
        {
            try
            {
                // Set before any work is done and never set back to false.
                Started = true;

                try
                {
                    BeforeExecute();
                    // The operation's id is active only during the run; the outer finally sets it
                    // back to Empty even when AfterExecute throws.
                    ObjectManager.SetActiveOperationId(this.GetOperationId());
                    Execute();
                    // Reached only when Execute returned without throwing.
                    Calculate();
                }
                catch (NeedRefreshObjectSpaceCoreException ex)
                {
                    ObjectManager.LogError(ex);
                    try
                    {
                        // The object space is refreshed and the original exception is rethrown
                        // into the nested catch, so Exception holds that original exception when
                        // Update succeeds and Update's own exception when it fails; both are
                        // logged.
                        ObjectManager.ObjectSpace.Update();
                        throw;
                    }
                    catch (Exception ex2)
                    {
                        Exception = ex2;
                        ObjectManager.LogError(ex2);
                    }
                }
                catch (FaultException<PartlibFault> ex)
                {
                    // Stored without being logged, unlike the other failures.
                    Exception = ex;
                }
                catch (Exception ex)
                {
                    Exception = ex;
                    ObjectManager.LogError(ex);
                }
                finally
                {
                    // Runs after any outcome, turning Exception and Aborted into the final state
                    // and event.
                    AfterExecute();
                }
            }
            catch (Exception ex)
            {
                // Failures in AfterExecute or in the handlers above are logged here instead of
                // leaving Start.
                ObjectManager.LogError(ex);
            }
            finally
            {
                ObjectManager.SetActiveOperationId(ApiObjectIdentifier.Empty);
            }
        }

        /// <inheritdoc />
        public void StartDirect()
        {
            // Unlike Start, it sends no Started event, does not check the target, change the
            // active operation, call Calculate or run AfterExecuteOverride, and logs a
            // FaultException like any other failure.
            try
            {
                try
                {
                    BeforeExecuteDirect();
                    Execute();
                }
                catch (NeedRefreshObjectSpaceCoreException ex)
                {
                    ObjectManager.LogError(ex);
                    try
                    {
                        ObjectManager.ObjectSpace.Update();
                        throw;
                    }
                    catch (Exception ex2)
                    {
                        Exception = ex2;
                        ObjectManager.LogError(ex2);
                    }
                }
                catch (Exception ex)
                {
                    Exception = ex;
                    ObjectManager.LogError(ex);
                }
                finally
                {
                    AfterExecuteDirect();
                }
            }
            catch (Exception ex)
            {
                ObjectManager.LogError(ex);
            }
        }

        void BeforeExecuteDirect()
        {
            Aborted = false;
            Exception = null;
            lock (StateLocker)
            {
                InnerOperationState = AsyncOperationState.Started;
            }
        }

        void AfterExecuteDirect()
        {
            lock (StateLocker)
            {
                // The checks run in the order error, then abort, then success: an operation that
                // was aborted and whose Execute also threw ends in Error.
                if (Exception != null)
                {
                    // Forced on so that a subclass that gates on NeedEvents still queues the Error
                    // event.
                    NeedEvents = true;
                    EnqueueEvent(
                        new AsyncOperationApiEvent(Id, (int)AsyncOperationState.Error, Percent));
                    InnerOperationState = AsyncOperationState.Error;
                }
                else if (Aborted)
                {
                    EnqueueEvent(new AsyncOperationApiEvent(
                        Id, (int)AsyncOperationState.Aborted, Percent));
                    InnerOperationState = AsyncOperationState.Aborted;
                }
                else
                {
                    EnqueueEvent(new AsyncOperationApiEvent(
                        Id, (int)AsyncOperationState.SuccessfullyFinished, Percent));
                    InnerOperationState = AsyncOperationState.SuccessfullyFinished;
                }
            }
        }

        void Calculate()
        {
            ObjectManager.Calculate();
        }

        /// <inheritdoc />
        public void Abort()
        {
            // Only raises the flag; Execute is not interrupted, and a run that then ends without
            // an exception is reported as Aborted.
            Aborted = true;
        }

        /// <inheritdoc />
        public virtual void Wait(TimeSpan timeout)
        {
        }

        /// <inheritdoc />
        public virtual void StopWait()
        {
        }

        protected void UnsubscribeEvents()
        {
            if (EventProcessing != null)
            {
                SubscriberExtensions.UnSubscribeAllPublishers(this);
            }
        }

        /// <inheritdoc />
        public void Release()
        {
            ObjectManager.RemoveOperationImpl(this);
        }

        /// <inheritdoc />
        public virtual void OnRelease()
        {
        }

        /// <summary>
        /// Получить информацию о себе
        /// </summary>
        protected internal ApiObjectData GetData()
        {
            return new ApiObjectData(this.Id.ObjectType, this.Id,
                objectInfo: ApiObjectData.GetObjectInfo(
                    ObjectStorageType.BinaryObject, ObjectState.Normal));
        }

        public ISubscriptionsManager SubscriptionsManager =>
            ObjectManager.CoreObjectManager.SubscriptionsManager;
        public IReadOnlyCollection<IPublisher> Publishers { get; set; }
        public EventProcessing EventProcessing { get; }

        /// <summary>
        /// Добавить подписку на издателя
        /// </summary>
        protected void SubscribeTo(IPublisher publisher)
        {
            // Calls the ISubscriber extension method with maximum priority and normal mode.
            this.SubscribeTo(
                publisher, new SubscriptionInfo(SubscriptionPriority.NeedMax), SubscriptionMode.Normal);
        }

        /// <summary>
        /// Добавить в очередь событий событие
        /// </summary>
        protected abstract void EnqueueEvent(AsyncOperationApiEvent apiEvent);

        /// <summary>
        /// Получить идентификатор операции
        /// </summary>
        protected abstract ApiObjectIdentifier GetOperationId();

        public abstract void Execute();
    }
}
