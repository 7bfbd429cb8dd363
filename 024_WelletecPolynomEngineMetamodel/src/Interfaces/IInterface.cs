/*
 * Interface classifier that lists the classes tied to it and its sub-interfaces.
 */
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IInterface : IBehavioredClassifier, ITypeClassifier
{
   IElementCollection<IClass> Classes { get; }

   IElementCollection<IInterface> SubInterfaces { get; }
}
