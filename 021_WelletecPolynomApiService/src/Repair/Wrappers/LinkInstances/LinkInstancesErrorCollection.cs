/*
 * Holds link instances whose links point the wrong way, and repairs each one by deleting it and
 * creating a new one from the source link's definition end. Repair takes the instances in packs
 * from SplitSequence, each in its own transaction. One ScopeTemporaryCacheInformation instance is
 * passed to every CreateLinkInstance call across all packs. A pack commits when its loop finishes,
 * or is rolled back and kept when a failure escapes the per-item handler. After Repair the set
 * holds only the kept instances, and Percent stays at 100.
 */
namespace Welletec.Polynom.Api.Service.Repair.Wrappers.LinkInstances;

using Welletec.Polynom.Engine.Extensions;

using Welletec.Polynom.Api.Service.Repair.Common;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class LinkInstancesErrorCollection : IErrorCollection
{
    private readonly IObjectSpace _objectSpace;
    private readonly IPropertiesModelRegistry _registry;
    /// <summary>
    /// Add returns false for an instance already held, and the scanner uses that to raise
    /// ErrorFound only once per instance.
    /// </summary>
    private readonly HashSet<ILinkInstance> _linkInstances = new HashSet<ILinkInstance>();
    private int _current;
    private bool _done;

    public LinkInstancesErrorCollection(IObjectSpace objectSpace, IPropertiesModelRegistry registry)
    {
        _objectSpace = objectSpace;
        _registry = registry;
    }

    public void Repair()
    {
        var batches = _linkInstances.SplitSequence(100).ToList();
        var ti = new ScopeTemporaryCacheInformation();
        var failed = new List<ILinkInstance>();
        foreach (var pack in batches)
        {
            var wd = WrappersDataEx.EnsureWrappersData(_objectSpace, _registry);
            var transaction = wd.TransactionManager.StartTransaction();
            try
            {
                foreach (var linkInstance in pack)
                {
                    var deleted = false;
                    try
                    {
                        // Both links and the items they connect are read before the delete, so
                        // creating the new instance needs nothing from the removed one.
                        var srcLink = linkInstance.SourceLink;
                        var dstLink = linkInstance.DestinationLink;
                        var srcLde = srcLink.LinkDefinitionEnd;
                        var srcLinked = srcLink.SourceLinkedItem;
                        var dstLinked = dstLink.SourceLinkedItem;

                        linkInstance.Data.PrivateDelete();
                        // This is set right after the delete so the handler below can tell whether
                        // the store has already been changed.
                        deleted = true;
                        // The new instance runs from the source link's linked item to the
                        // destination link's linked item, through the same definition end as the
                        // old source link.
                        srcLde.CreateLinkInstance(srcLinked, dstLinked, ti, false);
                        FixedError?.Invoke($"LinkInstance Id = {linkInstance.Id}");
                        _current++;
                    }
                    catch (Exception e)
                    {
                        // An item that fails before its delete is reported and skipped; its batch still
                        // commits, and it does not count toward progress. A failure after the delete
                        // rolls back the batch.
                        ExceptionThrown?.Invoke(e);
                        if (deleted)
                        {
                            throw;
                        }
                    }
                }

                transaction.Commit();
            }
            catch (Exception exception)
            {
                // Rollback covers the whole batch, including items already reported as fixed; the
                // batch is kept for a later Repair call.
                transaction.Rollback();
                Tools.Log.Logger.Current.Error(exception);
                failed.AddRange(pack);
                ExceptionThrown?.Invoke(exception);
            }
        }

        _done = true;
        _linkInstances.Clear();
        _linkInstances.UnionWith(failed);
    }

    public int Count => _linkInstances.Count;

    /// <summary>
    /// Count is the set being repaired until Repair replaces it, so 30 fixed out of 200 reads as 15
    /// during the run. An empty set reads 0 until Repair has run.
    /// </summary>
    public int Percent => _done ? 100 : Count > 0 ? (int)(100.0 * _current / Count) : 0;
    public event Action<string>? FixedError;
    public event Action<Exception>? ExceptionThrown;
    public bool Add(ILinkInstance linkInstance)
    {
        return _linkInstances.Add(linkInstance);
    }

    public string GetReport()
    {
        var stringBuilder = new StringBuilder();
        var errorCount = _linkInstances.Count;
        // With no items, the report is an empty string.
        if (errorCount > 0)
        {
            stringBuilder.AppendLine($"Errors: {errorCount}");
        }

        foreach (var li in _linkInstances)
        {
            stringBuilder.AppendLine($"LinkInstance Id={li.Id}");
        }

        return stringBuilder.ToString();
    }
}
