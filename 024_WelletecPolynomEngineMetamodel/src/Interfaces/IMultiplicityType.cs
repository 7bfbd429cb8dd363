/*
 * Lower and upper multiplicity bounds, readable as numbers or as a string and changeable by pair
 * or by text, with tests for zero, one and many.
 */
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IMultiplicityType : IElement
{
   int Low { get; }

   int High { get; }

   int ManyValue { get; }

   string Value { get; set; }

   string ToString();

   void Change(int low, int high);

   void Change(string mlt);

   bool IsLowZero();

   bool IsLowOne();

   bool IsLowMany();

   bool IsHighOne();

   bool IsHighMany();
}
