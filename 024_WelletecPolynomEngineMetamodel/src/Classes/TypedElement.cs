/*
 * Base for redefinable elements that carry a type, a multiplicity and ordered/unique flags held as
 * evented properties. A new element starts with multiplicity 1, 1, the Unknown primitive type,
 * IsOrdered at its default and IsUnique true. The Changing handler is attached only after these
 * defaults are set, and from then on any attempt to set the type to null throws
 * NullTypeClassifier.
 */
namespace Welletec.Polynom.Engine.Metamodel.Classes
{
  using Welletec.Polynom.Engine.Metamodel.Enums;
  using Welletec.Polynom.Engine.Metamodel.Interfaces;
  using Welletec.Polynom.Engine.Metamodel.Resources;
  using System;

  internal abstract class TypedElement : RedefinableElement, ITypedElement
  {
    readonly MultiplicityType _multiplicity;

    public readonly EventedProperty<ITypeClassifier> EvpTypeClassifier;
    public readonly EventedProperty<bool> EvpIsOrdered;
    public readonly EventedProperty<bool> EvpIsUnique;

    public virtual ITypeClassifier TypeClassifier
    {
      get => EvpTypeClassifier.Value;

      set => EvpTypeClassifier.Value = value;
    }

    public IMultiplicityType Multiplicity => _multiplicity;

    public bool IsOrdered
    {
      get => EvpIsOrdered.Value;

      set => EvpIsOrdered.Value = value;
    }

    public bool IsUnique
    {
      get => EvpIsUnique.Value;

      set => EvpIsUnique.Value = value;
    }

    protected TypedElement(IModel model, Guid id, string name, ElementKind kind)
      : base(model, id, name, kind)
    {
      _multiplicity = new(model, 1, 1);

      EvpTypeClassifier = new(this, nameof(TypeClassifier));
      // The Unknown primitive is the default, so a type is never null from construction onward.
      EvpTypeClassifier.SetValue(GlobalData.PrimitiveDataTypes[ClassifierType.Unknown]);

      EvpIsOrdered = new(this, nameof(IsOrdered));

      EvpIsUnique = new(this, nameof(IsUnique));
      EvpIsUnique.SetValue(true);

      EvpTypeClassifier.Changing += OnTypeClassifierChanging;
    }

    protected void OnTypeClassifierChanging(object sender, PropChangeEventArgs eventArgs)
    {
      if (eventArgs.NewValue == null)
      {
        throw new InvalidOperation(ErrorStrings.NullTypeClassifier);
      }
    }
  }
}
