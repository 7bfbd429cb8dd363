/*
 * Redefinable element with a type classifier, a multiplicity, and ordered and unique flags.
 */
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface ITypedElement : IRedefinableElement
{
   ITypeClassifier TypeClassifier { get; set; }

   IMultiplicityType Multiplicity { get; }

   bool IsOrdered { get; set; }

   bool IsUnique { get; set; }
}
