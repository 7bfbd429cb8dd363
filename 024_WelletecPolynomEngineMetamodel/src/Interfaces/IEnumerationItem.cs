/*
 * Instance specification that names one enumeration value, with its owning enumeration and a
 * settable integer.
 */
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IEnumerationItem : IInstanceSpecification
{
   IEnumeration Enumeration { get; }

   int Value { get; set; }
}
