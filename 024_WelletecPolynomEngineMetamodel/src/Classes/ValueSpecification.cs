/*
 * Abstract value specification with a fresh GUID and no name. Deleting it clears the owning slot's
 * ValueSpecification, so Owner must be an ISlot.
 */
namespace Welletec.Polynom.Engine.Metamodel.Classes
{
  using Welletec.Polynom.Engine.Metamodel.Enums;
  using Welletec.Polynom.Engine.Metamodel.Interfaces;
  using System;

  internal abstract class ValueSpecification : ModelElement, IValueSpecification
  {
    protected ValueSpecification(IModel model) : base(model, Guid.NewGuid(), null, ElementKind.None) { }

    public override void Delete()
    {
      ((ISlot)Owner).ValueSpecification = null;
    }
  }
}
