/*
 * Supplies the event log tree view with the children and parents of a node. Raw core objects are
 * first wrapped by the registry's model factory so the interface checks can match. The log root
 * lists its session group identifiers; a records group lists its child groups and event records
 * merged, newest first.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model.TreeView
{
  public class EventLogTreeIterator: TreeIterator
  {
    private readonly IEventLogRecordsModelRegistry _registry;

    public EventLogTreeIterator(IEventLogRecordsModelRegistry registry)
    {
      _registry = registry;
    }

    public override void GetChildren(TreeElement treeElement, Engine.Common.Interfaces.IIdentificable innerObject, List<Engine.Common.Interfaces.IIdentificable> children)
    {
      // Without this wrapping, a core object would match none of the model interfaces below and
      // get no children.
      if (innerObject is Engine.Core.Interfaces.ICoreObject co)
        innerObject = _registry.ModelObjectsFactory.Create(co);

      if (innerObject is IEventLogRoot)
      {
        children.AddRange(_registry.GetSessionRecordsGroupIdentifiers().Cast<Engine.Common.Interfaces.IIdentificable>());
      }
      else if (innerObject is IRecordsGroup g)
      {
        var items = new List<Engine.Common.Interfaces.IIdentificable>();
        items.AddRange(g.Children);
        items.AddRange(g.EventRecords);
        // Non-timed items are cast to IEventRecord, so any other type here throws
        // InvalidCastException.
        children.AddRange(items.OrderByDescending(o => o is ITimedRecordsGroup rg ? rg.OpeningDateTime : ((IEventRecord)o).DateTime));
      }
    }

    public override void GetParents(Engine.Common.Interfaces.IIdentificable innerObject, List<Engine.Common.Interfaces.IIdentificable> parents)
    {
      if (innerObject is Engine.Core.Interfaces.ICoreObject co)
        innerObject = _registry.ModelObjectsFactory.Create(co);
      // These are separate checks, so an object matching both would add two parents.
      if (innerObject is ITimedRecordsGroup g)
        parents.Add(g.Parent);
      if (innerObject is IEventRecord r)
        parents.Add(r.RecordsGroup);
    }
  }
}
