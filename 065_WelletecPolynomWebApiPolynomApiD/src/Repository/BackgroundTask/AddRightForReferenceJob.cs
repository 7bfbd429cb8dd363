/*
 * Runs, as a background job, the grant of a role's right on a reference through the Polynom API
 * session. The constructor keeps only the object ids of the two given items. JobAction looks both
 * objects up again in the session; if either is missing, it reports a failure and stops. Otherwise
 * it names the task, announces the start through the events hub and runs the grant inside
 * Repository.Transaction, whose return value becomes the task status. ExecuteAsyncOperation blocks
 * the job's thread until the asynchronous grant finishes.
 */
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.BackgroundTask;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Infrastructure.Worker;
using Welletec.Polynom.Web.Localization.Resources;

using IdentifiableObject = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.BackgroundTask
{
    public class AddRightForReferenceJob : Job
    {
        private int _referenceId { get; }

        private readonly ISession _session;

        private int _roleId { get; }

        private IPolynomApiEventsHub _polynomApiEventsHub { get; }

        public AddRightForReferenceJob(ISession session, IdentifiableObject structureItem, IdentifiableObject accessSubject,
            IPolynomApiEventsHub polynomApiEventsHub)
        {
            _session = session;
            // Only ids are stored, so the reference and role are resolved when the job runs, not
            // when it is built.
            _referenceId = structureItem.ObjectId;
            _roleId = accessSubject.ObjectId;
            _polynomApiEventsHub = polynomApiEventsHub;
        }

        protected override void JobAction(CancellationToken token)
        {
            // The status moves to InProgress before the lookups, so a missing object takes it from
            // InProgress straight to Fail.
            BackgroundTaskStatus = BackgroundTaskStatus.InProgress;
            var reference = _session.Objects.Get<IReference>(new ApiObjectIdentifier(ObjectType.Reference, _referenceId));
            if (reference == null)
            {
                BackgroundTaskStatus = BackgroundTaskStatus.Fail;
                _polynomApiEventsHub.BackgroundTaskProgress(ErrorStrings.ReferenceNotFound);
                return;
            }
            var role = _session.Objects.Get<IRole>(new ApiObjectIdentifier(ObjectType.Role, _roleId));
            if (role == null)
            {
                BackgroundTaskStatus = BackgroundTaskStatus.Fail;
                _polynomApiEventsHub.BackgroundTaskProgress(ErrorStrings.RoleNotFound);
                return;
            }

            // The name is built only after both lookups succeed, because it reads the role's and
            // the reference's names. It is reused as the start message and passed to the
            // transaction.
            BackgroundTaskName = $"Добавить новое право <{role.GetName()}> для справочника <{reference.Name}>";
            _polynomApiEventsHub.BackgroundTaskProgress($"Операция начата: {BackgroundTaskName}");
            BackgroundTaskStatus = Repository.Transaction(_session, () =>
            {
                ExecuteAsyncOperation(() => reference.Security.AddRightAsync(role));
            }, token, _polynomApiEventsHub, BackgroundTaskName);
        }

        public override void Dispose()
        {
        }

        /// <summary>
        /// Turns the asynchronous operation into a blocking call. The Finish handler is attached
        /// before Start, so a quick finish still sets the flag, and the thread checks the flag
        /// every 100 ms. If the operation ends in the Error state, its exception is rethrown so it
        /// reaches the enclosing transaction.
        /// </summary>
        private void ExecuteAsyncOperation(Func<IAsyncOperation> func)
        {
            var op = func.Invoke();
            var operationHasFinished = false;
            op.Finish += (sender, @event) => operationHasFinished = true;
            op.Start();
            while (!operationHasFinished)
            {
                Thread.Sleep(100);
            }

            if (op.OperationState == AsyncOperationState.Error)
            {
                op.RethrowException();
            }
        }
    }
}
