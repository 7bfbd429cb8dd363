/*
 * Stereotype metaclass that keeps the element kinds it applies to, a single parent stereotype and
 * its own attributes. Its stereotype-typed collections are built over the matching classifier
 * collections inherited from the base class. Edits go through undoable commands, and operations
 * that issue several commands wrap them in one undo group. Setting SuperStereotype runs two
 * handlers in turn: the Changing handler vets the new parent and unlinks the old one, then the
 * Changed handler links the new one.
 */
namespace Welletec.Polynom.Engine.Metamodel.Classes
{
  using Welletec.Polynom.Engine.Metamodel.Collections;
  using Welletec.Polynom.Engine.Metamodel.Enums;
  using Welletec.Polynom.Engine.Metamodel.Interfaces;
  using Welletec.Polynom.Engine.Metamodel.Resources;
  using Welletec.Polynom.Engine.Metamodel.Undo;
  using System;

  internal class Stereotype : DataType, IStereotype
  {
    readonly PureCollection<ElementKind> _elementKinds;

    public readonly EventedProperty<IStereotype> EvpSuperStereotype;

    readonly SubsettedCollection<IStereotype, IClassifier> _allSuperStereotypes;

    readonly SubsettedCollection<IStereotype, IClassifier> _subStereotypes;

    readonly SubsettedCollection<IStereotypeAttribute, IRedefinableElement> _attributes;

    readonly SubsettedCollection<IStereotypeAttribute, IRedefinableElement> _allAttributes;

    public IPureCollection<ElementKind> ElementKinds => _elementKinds;

    public IStereotype SuperStereotype
    {
      get => EvpSuperStereotype.Value;

      set => EvpSuperStereotype.Value = value;
    }

    public IElementCollection<IStereotype> AllSuperStereotypes => _allSuperStereotypes;

    public IElementCollection<IStereotype> SubStereotypes => _subStereotypes;

    public IElementCollection<IStereotypeAttribute> Attributes => _attributes;

    public IElementCollection<IStereotypeAttribute> AllAttributes => _allAttributes;

    public IStereotypeAttribute this[string name] => _allAttributes[name];

    public Stereotype(IModel model, Guid id, string name)
      : base(model, id, name, ClassifierType.Stereotype, ElementKind.None)
    {
      // Each view is constructed from its inherited base collection (SubClassifiers,
      // RedefinableElements and so on), so it reflects what the classifier layer holds rather than
      // keeping separate storage.
      _elementKinds = new PureCollection<ElementKind>(model) { ExternalEventsEnabled = true };
      _subStereotypes = new(SubClassifiers) { ExternalEventsEnabled = true };
      _attributes = new(RedefinableElements) { ExternalEventsEnabled = true };
      _allSuperStereotypes = new(AllSuperClassifiers) { ExternalEventsEnabled = true };
      _allAttributes = new(AllRedefinableElements) { ExternalEventsEnabled = true };

      EvpSuperStereotype = new(this, nameof(SuperStereotype));
      // The handlers are attached only after the property exists; their order matters because
      // Changing still sees the old parent and Changed sees the new one.
      EvpSuperStereotype.Changing += OnSuperStereotypeChanging;
      EvpSuperStereotype.Changed += OnSuperStereotypeChanged;
    }

    /// <summary>
    /// Edits the kind collection directly, with no undo command, unlike AddElementKind and
    /// RemoveElementKind.
    /// </summary>
    public void AddKind(ElementKind kind, int index = -1) => _elementKinds.AddElement(kind, index);

    public int RemoveKind(ElementKind kind) => _elementKinds.RemoveElement(kind);

    public void AddElementKind(ElementKind kind)
    {
      // None is treated as a request to clear all kinds, one remove command each inside a single
      // undo group, so one undo restores them all; the loop always takes index 0 and relies on
      // each command shrinking Count.
      if (kind == ElementKind.None)
      {
        BeginUndoGroup();

        try
        {
          while (_elementKinds.Count > 0) ExecuteCommand(new RemoveElementKindCommand(this, _elementKinds[0]));
        }
        finally
        {
          EndUndoGroup();
        }

        return;
      }

      // A duplicate kind is ignored; a new one is appended at the end (index -1).
      if (!_elementKinds.Contains(kind))
      {
        ExecuteCommand(new AddElementKindCommand(this, kind, -1));
      }
    }

    public void RemoveElementKind(ElementKind kind)
    {
      ExecuteCommand(new RemoveElementKindCommand(this, kind));
    }

    /// <summary>
    /// The owner and the optional type are set before the attribute is added to the model and to
    /// the redefinable collection, all inside one undo group. The cast requires a concrete
    /// StereotypeAttribute. With a null type the attribute keeps the default type set by
    /// TypedElement.
    /// </summary>
    IStereotypeAttribute AppendAttribute(IStereotypeAttribute iAttribute, ITypeClassifier typeClassifier = null)
    {
      BeginUndoGroup();

      try
      {
        var attribute = (StereotypeAttribute)iAttribute;

        attribute.Owner = this;

        if (typeClassifier != null) attribute.TypeClassifier = typeClassifier;

        ExecuteCommand(new AddToModelCommand(attribute));

        ExecuteCommand(new AddRedefinableCommand(this, iAttribute, -1));

        return iAttribute;
      }
      finally
      {
        EndUndoGroup();
      }
    }

    /// <summary>
    /// The ClassifierType overloads look the type up in GlobalData.PrimitiveDataTypes, and the
    /// overloads without an id generate one with Guid.NewGuid.
    /// </summary>
    public IStereotypeAttribute CreateAttribute(Guid id, string name, ClassifierType type) =>
      AppendAttribute(new StereotypeAttribute(Model, id, name), GlobalData.PrimitiveDataTypes[type]);

    public IStereotypeAttribute CreateAttribute(Guid id, string name) =>
      AppendAttribute(new StereotypeAttribute(Model, id, name));

    public IStereotypeAttribute CreateAttribute(string name, ClassifierType type) =>
      AppendAttribute(new StereotypeAttribute(Model, Guid.NewGuid(), name), GlobalData.PrimitiveDataTypes[type]);

    public IStereotypeAttribute CreateAttribute(string name) =>
      AppendAttribute(new StereotypeAttribute(Model, Guid.NewGuid(), name));

    public IStereotypeAttribute CreateAttribute(Guid id, string name, ITypeClassifier typeClassifier)
    {
      // Null is rejected here because AppendAttribute would read null as "keep the default type".
      if (typeClassifier == null) throw new InvalidArgument(nameof(typeClassifier));

      return AppendAttribute(new StereotypeAttribute(Model, id, name), typeClassifier);
    }

    public IStereotypeAttribute CreateAttribute(string name, ITypeClassifier typeClassifier)
    {
      if (typeClassifier == null) throw new InvalidArgument(nameof(typeClassifier));

      return AppendAttribute(new StereotypeAttribute(Model, Guid.NewGuid(), name), typeClassifier);
    }

    public void DeleteAttribute(IStereotypeAttribute iAttribute)
    {
      // Both checks run before the undo group opens, so a rejected call records nothing.
      if (iAttribute == null) throw new InvalidArgument(nameof(StereotypeAttribute));

      if (!_attributes.Contains(iAttribute)) throw new InvalidOperation(ErrorStrings.TaggedValueNotExists);

      BeginUndoGroup();

      try
      {
        // Order: the attribute is unlinked from the collection, then the slots that refer to it
        // are removed, then it is removed from the model.
        ExecuteCommand(new RemoveRedefinableCommand(this, iAttribute));

        RemovePropertySlots(iAttribute);

        var attribute = (StereotypeAttribute)iAttribute;

        ExecuteCommand(new RemoveFromModelCommand(attribute));
      }
      finally
      {
        EndUndoGroup();
      }
    }

    /// <summary>
    /// Deletion is handed to the owning package, so Owner must be a Package.
    /// </summary>
    public override void Delete()
    {
      ((Package)Owner).DeleteStereotype(this);
    }

    protected void OnSuperStereotypeChanging(object sender, PropChangeEventArgs eventArgs)
    {
      var newStereotype = (IStereotype)eventArgs.NewValue;

      // A new parent for which IsKindOf(this) holds is refused with InvalidSuperStereotype, and no
      // command runs.
      if (newStereotype != null && newStereotype.IsKindOf(this))
      {
        throw new InvalidOperation(ErrorStrings.InvalidSuperStereotype);
      }

      // At this point Value still holds the outgoing parent, so its super link is removed before
      // the value changes.
      if (EvpSuperStereotype.Value != null)
      {
        ExecuteCommand(new RemoveSuperCommand(this, EvpSuperStereotype.Value));
      }
    }

    protected void OnSuperStereotypeChanged(object sender, PropChangeEventArgs eventArgs)
    {
      // Value now holds the new parent; null means the stereotype has just been detached, and no
      // link is added.
      if (EvpSuperStereotype.Value != null)
      {
        ExecuteCommand(new AddSuperCommand(this, EvpSuperStereotype.Value, -1));
      }
    }
  }
}
