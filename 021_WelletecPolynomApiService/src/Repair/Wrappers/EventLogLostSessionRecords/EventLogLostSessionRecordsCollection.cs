/*
 * Repairs transaction record groups found directly under the event log root by giving each one a
 * new session records group as its parent. The scanner fills the set through Add. Repair then
 * works through it in batches, each in its own transaction. Afterwards the set holds only the
 * groups of batches that failed, so Count, GetReport and a repeated Repair all see what is still
 * left.
 */
namespace Welletec.Polynom.Api.Service.Repair.Wrappers.EventLogLostSessionRecords;

using System.Text;
using Welletec.Polynom.Api.Service.Repair.Common;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Wrapper.EventLogRecords;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

public class EventLogLostSessionRecordsCollection : IErrorCollection
{
    private readonly IObjectSpace _objectSpace;

    public EventLogLostSessionRecordsCollection(IObjectSpace objectSpace, IObjectIdGenerator objectIdGenerator)
    {
        _objectSpace = objectSpace;
        _objectIdGenerator = objectIdGenerator;
    }

    public void Repair()
    {
        // Progress restarts at zero. While Repair runs, Percent divides it by Count, which still
        // holds the whole set until the loop ends.
        _current = 0;
        // Each batch that SplitSequence yields for the size 100 shares one transaction below.
        var tasks = CommonFunctions.SplitSequence(_orphanTransactionRecordsGroups, 100);
        var ticketsModelRegistry = TicketsModelRegistry.Create(_objectSpace, _objectIdGenerator);
        using var eventLogRecordsModelRegistry = EventLogRecordsModelRegistry.Create(_objectSpace, ticketsModelRegistry);

        var root = eventLogRecordsModelRegistry.EventLogRoot;
        var failedGroups = new List<ITransactionRecordsGroup>();
        foreach (var task in tasks)
        {
            var tr = WrappersDataEx.EnsureWrappersData(_objectSpace, ticketsModelRegistry.PropertiesModelRegistry).TransactionManager.StartTransaction();
            try
            {
                foreach (var transactionRecordsGroup in task)
                {
                    try
                    {
                        // The new session is created under the event log root with the group's
                        // opening and closing times and the InternalError result. Setting Parent
                        // then moves the group beneath it.
                        var session = eventLogRecordsModelRegistry.CreateSessionRecordsGroup(root, "OrphanTransactionSessionRecordsGroup", "",
                            0, _objectSpace.ShortId, transactionRecordsGroup.OpeningDateTime, transactionRecordsGroup.ClosingDateTime, SessionResultTypes.InternalError);
                        transactionRecordsGroup.Parent = session;

                        FixedError?.Invoke($"TransactionRecordsGroup Id = {transactionRecordsGroup.Identifier}");
                        _current++;
                    }
                    catch (Exception e)
                    {
                        // A failure for one group is reported and skipped, so the rest of the
                        // batch still reaches Commit.
                        ExceptionThrown?.Invoke(e);
                    }
                }

                tr.Commit();
            }
            catch (Exception e)
            {
                // A failure for the batch as a whole, including at Commit, rolls back all of its
                // groups and keeps every one of them for the next Repair.
                tr.Rollback();
                Welletec.Polynom.Tools.Log.Logger.Current.Error(e);
                failedGroups.AddRange(task);
                ExceptionThrown?.Invoke(e);
            }
        }

        _done = true;
        // The set keeps only the groups of batches that failed to commit, so a later Repair call
        // retries them.
        _orphanTransactionRecordsGroups.Clear();
        _orphanTransactionRecordsGroups.UnionWith(failedGroups);
    }

    private int _current;
    private readonly IObjectIdGenerator _objectIdGenerator;
    private bool _done;

    public int Count => _orphanTransactionRecordsGroups.Count;

    /// <summary>
    /// Always 100 once Repair has finished. Before that, an empty set gives 0 instead of a division
    /// by zero. Example: 120 of 250 groups processed gives 48.
    /// </summary>
    public int Percent => _done ? 100 : Count <= 0 ? 0 : (int) (100.0 * _current / Count);
    public event Action<string>? FixedError;
    public event Action<Exception>? ExceptionThrown;

    /// <summary>
    /// Returns false for a group already in the set, so the scanner raises ErrorFound only once per
    /// group.
    /// </summary>
    public bool Add(ITransactionRecordsGroup transactionRecordsGroup) =>
        _orphanTransactionRecordsGroups.Add(transactionRecordsGroup);

    public string GetReport()
    {
        // The header appears only when groups remain, so an empty set yields an empty string.
        var sb = new StringBuilder();
        var count = _orphanTransactionRecordsGroups.Count;
        if (count > 0)
            sb.AppendLine($"Errors: {count}");

        foreach (var data in _orphanTransactionRecordsGroups)
        {
            sb.AppendLine($"TransactionRecordsGroup Id={data.Identifier}");
        }

        return sb.ToString();
    }

    private readonly HashSet<ITransactionRecordsGroup> _orphanTransactionRecordsGroups = new();
}
