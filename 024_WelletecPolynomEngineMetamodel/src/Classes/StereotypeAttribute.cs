/*
 * Stereotype attribute: a Property whose Owner is typed as IStereotype. Deleting it goes through
 * the owning Stereotype's DeleteAttribute, so the grouped, undoable removal steps apply.
 */
namespace Welletec.Polynom.Engine.Metamodel.Classes
{
  using Welletec.Polynom.Engine.Metamodel.Enums;
  using Welletec.Polynom.Engine.Metamodel.Interfaces;
  using System;

  internal class StereotypeAttribute : Property, IStereotypeAttribute
  {
    public new IStereotype Owner
    {
      get => (IStereotype)base.Owner;

      set => base.Owner = value;
    }

    public StereotypeAttribute(IModel model, Guid id, string name)
      : base(model, id, name, ElementKind.None) { }

    public override void Delete()
    {
      ((Stereotype)Owner).DeleteAttribute(this);
    }
  }
}
