/*
 * Typed element acting as a property, with visibility, static, read-only and derived flags and a
 * default value specification.
 */
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IProperty : ITypedElement
{
   VisibilityKind Visibility { get; set; }

   bool IsStatic { get; set; }

   IValueSpecification DefaultValue { get; set; }

   bool IsReadOnly { get; set; }

   bool IsDerived { get; set; }
}
