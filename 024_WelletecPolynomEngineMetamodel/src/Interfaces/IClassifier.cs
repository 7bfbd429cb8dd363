/*
 * Packageable element that classifies: it reports a ClassifierType, its own properties and
 * AllProperties, and answers IsKindOf against another classifier.
 */
using Welletec.Polynom.Engine.Metamodel.Enums;


namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IClassifier : IPackageableElement
{
   ClassifierType Type { get; }

   IElementCollection<IProperty> Properties { get; }

   IElementCollection<IProperty> AllProperties { get; }

   bool IsKindOf(IClassifier obj);
}
