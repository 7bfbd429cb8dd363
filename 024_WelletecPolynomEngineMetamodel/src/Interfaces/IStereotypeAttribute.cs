/*
 * Property owned by a stereotype, with its owner narrowed to IStereotype.
 */
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IStereotypeAttribute : IProperty
{
   new IStereotype Owner { get; }
}
