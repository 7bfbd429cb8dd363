/*
 * Runs as a background job that loads the session's full-text index and reports how far the load
 * has got. If the index is already loaded, it reports 100 and finishes at once. Otherwise it
 * starts the asynchronous load and polls it every half second until it is done, reporting only
 * rising percentages and checking the cancellation token on each pass.
 */
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Infrastructure.Worker;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Search;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Search
{
    /// <summary>
    /// Задача для загрузки полнотекстового поиска.
    /// </summary>
    public class PrepareSearchJob : Job
    {
        private readonly ISession _session;

        /// <summary>
        /// Создадим экземпляр задачи для загрузки полнотекстового поиска.
        /// </summary>
        /// <param name="service">Быстрый поиск.</param>
        /// <param name="session">Сессия подключения к БД.</param>
        public PrepareSearchJob(SearchService service, ISession session)
        {
            _session = session;
        }

        /// <summary>
        /// Действие в задаче.
        /// </summary>
        /// <param name="token">Токен остановки действия.</param>
        protected override void JobAction(System.Threading.CancellationToken token)
        {
            // Short-circuit: an index that is already loaded needs no load operation, only a final
            // 100 report.
            if (_session.FullTextIndex.CheckIsLoaded())
            {
                OnReportInProcess(100);
                return;
            }

            IAsyncOperation initSearchOp = _session.LoadFullTextIndexAsync();
            // The Finish handler is attached before Start, so a completion that fires right away
            // still reports 100.
            initSearchOp.Finish += (_, _) =>
            {
                OnReportInProcess(100);
            };

            initSearchOp.Start();
            // Holds the last reported percent so that repeated or falling values are not reported
            // again.
            var lastPercents = initSearchOp.Percent;
            while (!initSearchOp.IsDone)
            {
                if (lastPercents < initSearchOp.Percent)
                {
                    lastPercents = initSearchOp.Percent;
                    OnReportInProcess(initSearchOp.Percent);
                }
                // Each pass sleeps half a second and then gives CheckCancel an action that aborts
                // the load operation.
                System.Threading.Thread.Sleep(500);
                CheckCancel(token, () => initSearchOp.Abort());
            }
        }

        /// <summary>
        /// Высвободить ресурсы.
        /// </summary>
        public override void Dispose()
        {
        }
    }
}
