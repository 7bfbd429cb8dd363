/*
 * Holds groups found with a wrong catalog and repairs them in transactional packs. Repair takes
 * the groups in packs from SplitSequence, starts a transaction for each pack, gives each group the
 * catalog that GroupCatalogsScanner.GetRightCatalog returns, and then commits. A pack whose
 * transaction fails is rolled back and kept, and afterwards the set holds only those kept groups.
 * Percent and GetReport read this same set, so what they show changes once Repair has run.
 */
namespace Welletec.Polynom.Api.Service.Repair.Wrappers.GroupCatalogs;

using Welletec.Polynom.Engine.Extensions;

using Welletec.Polynom.Api.Service.Repair.Common;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class GroupCatalogsErrorCollection : IErrorCollection
{
    private readonly IObjectSpace _objectSpace;
    private readonly IPropertiesModelRegistry _registry;
    /// <summary>
    /// Because this is a set, adding the same group twice keeps one entry, and Add returns false
    /// the second time.
    /// </summary>
    private readonly HashSet<IBaseGroup> _groups = new();
    private int _current;
    private bool _done;

    public GroupCatalogsErrorCollection(IObjectSpace objectSpace, IPropertiesModelRegistry registry)
    {
        _objectSpace = objectSpace;
        _registry = registry;
    }

    public void Repair()
    {
        // Progress restarts from zero on each Repair. Percent divides it by Count, which is still
        // the full set until the loop ends; for example, 120 fixed out of 250 gives 48.
        _current = 0;
        var failed = new List<IBaseGroup>();
        foreach (var pack in _groups.SplitSequence(100).ToList())
        {
            var wd = WrappersDataEx.EnsureWrappersData(_objectSpace, _registry);
            var transaction = wd.TransactionManager.StartTransaction();
            try
            {
                foreach (var group in pack)
                {
                    try
                    {
                        var catalog = GroupCatalogsScanner.GetRightCatalog(group);
                        group.Data.Catalog = catalog.Data;
                        FixedError?.Invoke($"Group Id = {group.Id}");
                        _current++;
                    }
                    catch (Exception e)
                    {
                        // The group is reported and left as it was, and its pack still commits.
                        // Since only rolled-back packs are added back below, this group is not in
                        // the set after Repair.
                        ExceptionThrown?.Invoke(e);
                    }
                }

                transaction.Commit();
            }
            catch (Exception exception)
            {
                // Rollback undoes the whole batch, including groups already reported as fixed; the
                // batch is kept for a later Repair call.
                transaction.Rollback();
                Tools.Log.Logger.Current.Error(exception);
                failed.AddRange(pack);
                ExceptionThrown?.Invoke(exception);
            }
        }
        // From here on Percent stays at 100, and Count and GetReport cover only the groups from
        // rolled-back packs.
        _done = true;
        _groups.Clear();
        _groups.UnionWith(failed);
    }

    public int Count => _groups.Count;

    public int Percent => _done ? 100 : Count > 0 ? (int)(100.0 * _current / Count) : 0;
    public event Action<string>? FixedError;
    public event Action<Exception>? ExceptionThrown;
    public bool Add(IBaseGroup aGroup)
    {
        return _groups.Add(aGroup);
    }

    public string GetReport()
    {
        var stringBuilder = new StringBuilder();
        var errorCount = _groups.Count;
        // An empty set gives an empty report with no header line.
        if (errorCount > 0)
        {
            stringBuilder.AppendLine($"Errors: {errorCount}");
        }

        foreach (var group in _groups)
        {
            stringBuilder.AppendLine($"Group Id={group.Id}");
        }

        return stringBuilder.ToString();
    }
}
