/*
 * Property whose owner is narrowed to an association end.
 */
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IQualifier : IProperty
{
   new IAssociationEnd Owner { get; }
}
