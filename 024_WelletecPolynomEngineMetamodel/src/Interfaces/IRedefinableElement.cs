/*
 * Marker base for elements that can be redefined; it adds no members.
 */
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IRedefinableElement : IModelElement
{
}
