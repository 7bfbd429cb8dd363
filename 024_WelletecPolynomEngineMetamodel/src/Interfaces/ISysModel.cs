/*
 * System model with its tagged table-name and column-name attributes and its core object class and
 * interface.
 */
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface ISysModel
{
   IModel Model { get; }

   IStereotypeAttribute TaggedTableName { get; }

   IStereotypeAttribute TaggedColumnName { get; }

   IClass CoreObjectClass { get; }

   IInterface CoreObjectInterface { get; }
}
