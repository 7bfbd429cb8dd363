/*
 * Builds the reference-rights and subscription jobs over one shared session and starts jobs as
 * background tasks. The factory methods only construct jobs. StartJob wraps a job in a
 * BackgroundTask, starts it without waiting for it and records it in BackgroundTasks, so the
 * caller gets the task back while the job still runs.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Infrastructure.Worker;

using IdentifiableObject = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.BackgroundTask
{
    public class BackgroundTaskService : IBackgroundTaskService
    {
        private ISession Session { get; }

        public List<IBackgroundTask> BackgroundTasks { get; } = new List<IBackgroundTask>();

        public BackgroundTaskService(ISession session)
        {
            Session = session;
        }

        public IJob AddRightForReference(IdentifiableObject structureItem, IdentifiableObject accessSubject,
            IPolynomApiEventsHub polynomApiEventsHub)
        {
            return new AddRightForReferenceJob(Session, structureItem, accessSubject, polynomApiEventsHub);
        }

        public IJob RemoveRightForReference(IdentifiableObject structureItem, IdentifiableObject accessSubject,
            IPolynomApiEventsHub polynomApiEventsHub)
        {
            return new RemoveRightForReferenceJob(Session, structureItem, accessSubject, polynomApiEventsHub);
        }

        public IJob SubscribeOnStructureItem(IdentifiableObject structureItem, IPolynomApiEventsHub polynomApiEventsHub)
        {
            return new SubscribeOnStructureItemJob(Session, structureItem, polynomApiEventsHub);
        }

        public IBackgroundTask StartJob(IJob job)
        {
            var task = new Welletec.Polynom.Web.Api.Infrastructure.Worker.BackgroundTask(job);
            // The task returned by StartAsync is not awaited, so StartJob returns at once. Nothing
            // here removes entries from BackgroundTasks, so it holds every started task, finished
            // or not.
            task.StartAsync().ConfigureAwait(false);
            BackgroundTasks.Add(task);
            return task;
        }
    }
}
