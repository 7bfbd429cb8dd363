/*
 * Data type holding named items that carry integer values. Items are created through overloads
 * that optionally take a Guid id and an explicit value, and are removed with DeleteItem. AreFlags
 * marks the item values as flags.
 */
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IEnumeration : IDataType
{
   bool AreFlags { get; set; }

   IElementCollection<IEnumerationItem> Items { get; }

   IEnumerationItem CreateItem(string name);

   IEnumerationItem CreateItem(Guid id, string name);

   IEnumerationItem CreateItem(Guid id, string name, int value);

   IEnumerationItem CreateItem(string name, int value);

   void DeleteItem(IEnumerationItem enumerationItem);

   int GenerateValue();
}
