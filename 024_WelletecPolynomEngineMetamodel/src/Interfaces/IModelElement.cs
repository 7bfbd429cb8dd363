/*
 * Named and described model element with a Guid id and an ElementKind, to which stereotype
 * instances can be applied and removed. Stereotype attribute values are read through the indexer
 * or through the literal and instance getters. The stereotype indexer returns the applied instance
 * for a given stereotype.
 */
using Welletec.Polynom.Engine.Metamodel.Enums;

using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IModelElement : IElement
{
   Guid Id { get; }

   string Name { get; set; }

   string Description { get; set; }

   ElementKind Kind { get; }

   IElementCollection<IInstanceSpecification> AppliedStereotypes { get; }

   IInstanceSpecification this[IStereotype stereotype] { get; }

   IValueSpecification this[IStereotypeAttribute stereotypeAttribute] { get; }

   void ApplyStereotype(IInstanceSpecification instance);

   void RemoveStereotype(IInstanceSpecification instance);

   ILiteralValue GetLiteralValue(IStereotypeAttribute stereotypeAttribute);

   IInstanceValue GetInstanceValue(IStereotypeAttribute stereotypeAttribute);
}
