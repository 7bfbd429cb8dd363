/*
 * Typed element used as an operation parameter, with a direction, a return flag and an owner
 * narrowed to IOperation.
 */
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IParameter : ITypedElement
{
   DirectionKind Direction { get; set; }

   bool IsReturn { get; }

   new IOperation Owner { get; }
}
