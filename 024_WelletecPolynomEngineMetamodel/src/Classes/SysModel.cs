/*
 * Loads the system model by a fixed GUID through the ModelManager, then resolves well-known
 * elements by fixed GUIDs: two stereotypes with one attribute each, a class and an interface. All
 * lookups run once, in the constructor. Each attribute is read from its stereotype's
 * AllAttributes, so the stereotype must be resolved first. The results are held in get-only
 * properties. What happens on an unknown id is decided by the indexers of those collections.
 */
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using System;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
  internal class SysModel : ISysModel
  {
    public static readonly Guid SysModelGuid = Guid.Parse(@"FFFFFFFF-0001-0000-0000-000000000000");

    private static readonly Guid PersistentMappingTableGuid = Guid.Parse(@"FFFFFFFF-0001-0000-0000-000000000110");
    private static readonly Guid TaggedTableNameGuid = Guid.Parse(@"FFFFFFFF-0001-0000-0000-000000000111");

    private static readonly Guid PersistentMappingColumnGuid = Guid.Parse(@"FFFFFFFF-0001-0000-0000-000000000120");
    private static readonly Guid TaggedColumnNameGuid = Guid.Parse(@"FFFFFFFF-0001-0000-0000-000000000121");

    private static readonly Guid CoreObjectGuid = Guid.Parse(@"FFFFFFFF-0001-0000-0000-000000001000");
    private static readonly Guid CoreObjectInterfaceGuid = Guid.Parse(@"FFFFFFFF-0001-0000-0000-000000001100");

    public IModel Model { get; }
    public IStereotype PersistentMappingTable { get; }
    public IStereotypeAttribute TaggedTableName { get; }
    public IStereotype PersistentMappingColumn { get; }
    public IStereotypeAttribute TaggedColumnName { get; }
    public IClass CoreObjectClass { get; }
    public IInterface CoreObjectInterface { get; }

    public SysModel(ModelManager modelManager)
    {
      Model = modelManager.LoadModel(SysModelGuid);

      PersistentMappingTable = Model.AllStereotypes[PersistentMappingTableGuid];
      TaggedTableName = PersistentMappingTable.AllAttributes[TaggedTableNameGuid];

      PersistentMappingColumn = Model.AllStereotypes[PersistentMappingColumnGuid];
      TaggedColumnName = PersistentMappingColumn.AllAttributes[TaggedColumnNameGuid];

      CoreObjectClass = Model.AllClasses[CoreObjectGuid];
      CoreObjectInterface = Model.AllInterfaces[CoreObjectInterfaceGuid];
    }
  }
}
