/*
 * Pairs a property with a value specification inside an owning instance specification.
 */
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface ISlot : IElement
{
   IProperty Property { get; set; }
   IValueSpecification ValueSpecification { get; set; }
   new IInstanceSpecification Owner { get; }
}
