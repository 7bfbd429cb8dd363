/*
 * Enum of collection kinds, with None meaning no collection.
 */
namespace Welletec.Polynom.Engine.Metamodel.StandardStereotypes;

public enum CollectionKind
{
   None,
   Collection,
   List,
   Enumerable,
   Array
}
