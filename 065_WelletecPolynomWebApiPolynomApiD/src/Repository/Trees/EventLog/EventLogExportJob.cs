/*
 * Exports the given event-log tree to a file at SavePath as a job, running the exporter with the
 * job's cancellation token and then saving its document.
 */
using Welletec.Polynom.Web.Api.Infrastructure.Worker;
using System.Threading;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Export;
using System.IO;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees.EventLog;

public class EventLogExportJob : Job
{
    ISession Session { get; }
    IEventLogTree EventLogTree { get; }
    string SavePath { get; }

    public EventLogExportJob(ISession session, IEventLogTree eventLogTree, string savePath)
    {
        Session = session;
        EventLogTree = eventLogTree;
        SavePath = savePath;
    }

    protected override void JobAction(CancellationToken token)
    {
        EventLogExporter eventLogExporter = new(EventLogTree);
        eventLogExporter.Start(token);
        eventLogExporter.Document.Save(SavePath);
        // Polls every 500 ms until the saved file is visible on disk, so the job ends only after
        // the file exists; it has no timeout.
        while (!File.Exists(SavePath))
        {
            Thread.Sleep(500);
        }
    }

    public override void Dispose()
    {

    }
}
