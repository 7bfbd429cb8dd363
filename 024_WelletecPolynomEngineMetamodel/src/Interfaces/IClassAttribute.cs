/*
 * Class property with a persistence flag and its owning classifier, linked both to the attribute
 * it redefines and to the attributes that redefine it.
 */
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IClassAttribute : IProperty
{
   bool IsPersistent { get; set; }

   IBehavioredClassifier Owner { get; }

   IClassAttribute RedefinedAttribute { get; set; }

   IElementCollection<IClassAttribute> RedefiningAttributes { get; }
}
