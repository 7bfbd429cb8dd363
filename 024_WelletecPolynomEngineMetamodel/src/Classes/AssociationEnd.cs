/*
 * Models one end of an association as a specialised property. While the end redefines another end
 * (IsRedefines), aggregation, navigability and qualifiers are read from that end and writes are
 * passed on to it. Qualifiers are created and deleted through undoable command groups. Handlers
 * hooked up in the constructor check changes to the type and to the redefinition. For a valid
 * binary association they also keep the other end's type classifier's redefinable elements in
 * step.
 */
using System;
using System.Collections.Specialized;
using Welletec.Polynom.Engine.Metamodel.Collections;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Undo;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    internal class AssociationEnd : Property, IAssociationEnd
    {
        /// <summary>
        /// Local qualifiers, used only while this end redefines nothing.
        /// </summary>
        private readonly ElementCollection<IQualifier> _qualifiers;
        /// <summary>
        /// Local aggregation store; the Aggregation property bypasses it for reads while
        /// redefining.
        /// </summary>
        public readonly EventedProperty<AggregationKind> EvpAggregation;
        /// <summary>
        /// Local navigability store, initialised to true in the constructor.
        /// </summary>
        public readonly EventedProperty<bool> EvpIsNavigable;

        /// <summary>
        /// Typed views, as IAssociationEnd, over the base class's redefining, subsetted and
        /// subsetting element collections.
        /// </summary>
        private readonly SubsettedCollection<IAssociationEnd, IRedefinableElement> _redefiningAssociationEnds;
        private readonly SubsettedCollection<IAssociationEnd, IRedefinableElement> _subsettedAssociationEnds;
        private readonly SubsettedCollection<IAssociationEnd, IRedefinableElement> _subsettingAssociationEnds;

        public AggregationKind Aggregation
        {
            get
            {
                // Forwards to the redefined end, which may itself forward further along a chain of
                // redefinitions.
                return IsRedefines ? RedefinedAssociationEnd.Aggregation : EvpAggregation.Value;
            }
            set
            {
                // The redefined end is updated first, then the local value is also written, so the
                // local copy matches if the redefinition is later removed.
                if (IsRedefines)
                    RedefinedAssociationEnd.Aggregation = value;
                EvpAggregation.Value = value;
            }
        }

        public IElementCollection<IQualifier> Qualifiers
        {
            get
            {
                // A redefining end exposes the redefined end's qualifiers rather than its own.
                if (IsRedefines)
                    return RedefinedAssociationEnd.Qualifiers;
                return _qualifiers;
            }
        }

        /// <summary>
        /// The navigability of the property. IsNavigable is derived for associations.
        /// For binary associations a property is navigable if there is a corresponding link attribute (in SMP) or reference property
        /// in the context of some classifier C (in UML) pointing to the association end of that property.
        /// NOTE Navigability considered as an attribute describes the direction of the reference.
        /// OWNERSHIP IS NOT TAKEN INTO ACCOUNT. That is, owned properties are NOT NECESSARILY navigable and
        /// non-owned properties can be navigable. IsNavigable of a non-owned reference property is true unless derived.
        /// </summary>
        public bool IsNavigable
        {
            get
            {
                return IsRedefines ? RedefinedAssociationEnd.IsNavigable : EvpIsNavigable.Value;
            }
            set
            {
                // Same pattern as Aggregation: forward the write, then keep the local value in
                // step.
                if (IsRedefines)
                    RedefinedAssociationEnd.IsNavigable = value;
                EvpIsNavigable.Value = value;
            }
        }

        public new IAssociation Owner
        {
            get
            {
                // Returns null when the owner is not an association.
                return base.Owner as IAssociation;
            }
            set
            {
                base.Owner = value;
            }
        }

        public IAssociationEnd RedefinedAssociationEnd
        {
            get
            {
                // Stored in the base class's redefined-element property; the getter casts it back
                // to the association end interface.
                return (IAssociationEnd)EvpRedefinedElement.Value;
            }
            set
            {
                EvpRedefinedElement.Value = (RedefinableElement)value;
            }
        }

        public IElementCollection<IAssociationEnd> RedefiningAssociationEnds
        {
            get
            {
                return _redefiningAssociationEnds;
            }
        }

        public IElementCollection<IAssociationEnd> SubsettedAssociationEnds
        {
            get
            {
                return _subsettedAssociationEnds;
            }
        }

        public IElementCollection<IAssociationEnd> SubsettingAssociationEnds
        {
            get
            {
                return _subsettingAssociationEnds;
            }
        }

        public AssociationEnd(IModel model, Guid id, string name)
            : base(model, id, name, ElementKind.AssociationEnd)
        {
            // Only the subsetted and subsetting views get ExternalEventsEnabled; the redefining
            // view keeps the collection default.
            _redefiningAssociationEnds = new SubsettedCollection<IAssociationEnd, IRedefinableElement>(RedefiningElements);
            _subsettedAssociationEnds = new SubsettedCollection<IAssociationEnd, IRedefinableElement>(SubsettedElements) { ExternalEventsEnabled = true };
            _subsettingAssociationEnds = new SubsettedCollection<IAssociationEnd, IRedefinableElement>(SubsettingElements) { ExternalEventsEnabled = true };
            EvpAggregation = new EventedProperty<AggregationKind>(this, "Aggregation");
            EvpIsNavigable = new EventedProperty<bool>(this, "IsNavigable");
            // Sets the default navigability through SetValue rather than the Value setter used
            // elsewhere.
            EvpIsNavigable.SetValue(true);

            // The Changing handler runs before the type switches, while TypeClassifier still holds
            // the old type; the Changed handler runs after the switch.
            EvpTypeClassifier.Changing += OnTypeClassifierChanging3;
            EvpTypeClassifier.Changed += OnTypeClassifierChanged;

            // Makes notifications from the inherited redefined-element property report the name
            // RedefinedAssociationEnd.
            EvpRedefinedElement.PropertyName = "RedefinedAssociationEnd";
            EvpRedefinedElement.Changing += OnRedefinedAssociationEndChanging;
            EvpRedefinedElement.Changed += OnRedefinedAssociationEndChanged;
            // Renames and subset changes also trigger the recomputation done for redefinition
            // changes.
            EvpName.ValueChange += OnRedefinedAssociationEndValueChange;

            SubsettedElements.CollChanged += OnSubsettedElementsChanged;

            _qualifiers = new ElementCollection<IQualifier>(model, true) { ExternalEventsEnabled = true };
		}

        #region Methods
        /// <summary>
        /// Sets owner and visibility, adds the qualifier to the model, then appends it (index -1)
        /// to the qualifiers, all as one undo group. The argument must be the concrete Qualifier
        /// type or the cast throws.
        /// </summary>
        private IQualifier AppendQualifier(IQualifier iQualifier, VisibilityKind visibility = VisibilityKind.Public)
        {
            BeginUndoGroup();
            try
            {
                var qualifier = (Qualifier)iQualifier;
                qualifier.Owner = this;
                qualifier.Visibility = visibility;
                ExecuteCommand(new AddToModelCommand(qualifier));
                ExecuteCommand(new AddQualifierCommand(this, iQualifier, -1));
                return iQualifier;
            }
            finally
            {
                // Runs even if a command throws, so the undo group is always closed.
                EndUndoGroup();
            }
        }

        /// <summary>
        /// Changes the local collection directly, with no undo group and no forwarding to a
        /// redefined end.
        /// </summary>
        public void AddQualifier(IQualifier iQualifier, int index = -1)
        {
            _qualifiers.AddElement(iQualifier, index);
        }

        public int RemoveQualifier(IQualifier iQualifier)
        {
            return _qualifiers.RemoveElement(iQualifier);
        }

        public IQualifier CreateQualifier(Guid id, string name, VisibilityKind visibility)
        {
            // While redefining, the qualifier is created on the redefined end and never on this
            // end.
            return IsRedefines ? RedefinedAssociationEnd.CreateQualifier(id, name, visibility) :
                AppendQualifier(new Qualifier(Model, id, name), visibility);
        }

        public IQualifier CreateQualifier(string name, VisibilityKind visibility)
        {
            // Same as the overload above, with a freshly generated id.
            return IsRedefines ? RedefinedAssociationEnd.CreateQualifier(name, visibility) :
                AppendQualifier(new Qualifier(Model, Guid.NewGuid(), name), visibility);
        }

        public void DeleteQualifier(IQualifier iQualifier)
        {
            if (IsRedefines)
            {
                RedefinedAssociationEnd.DeleteQualifier(iQualifier);
                return;
            }
            // The argument checks come before BeginUndoGroup, so a rejected call opens no group.
            if (iQualifier == null)
                throw new InvalidArgument("qualifier");
            if (!_qualifiers.Contains(iQualifier))
                throw new InvalidOperation(Resources.ErrorStrings.QualifierNotExists);

            BeginUndoGroup();
            try
            {
                // Undoes AppendQualifier's steps in reverse order: remove from the qualifiers
                // first, then from the model.
                ExecuteCommand(new RemoveQualifierCommand(this, iQualifier));
                var qualifier = (Qualifier)iQualifier;
                ExecuteCommand(new RemoveFromModelCommand(qualifier));
            }
            finally
            {
                EndUndoGroup();
            }
        }

        public IAssociationEnd OtherEnd
        {
            get
            {
                // Returns null when the owner is not an Association; otherwise the owning
                // association picks the opposite end.
                var association = Owner as Association;
                if (association != null)
                    return association.GetOtherEnd(this);
                return null;
            }
        }

        public override void Delete()
        {
            // Deletion is delegated to the owning association rather than done here.
            Owner.DeleteAssociationEnd(this);
        }

        #endregion

        #region Event Handlers

        protected void OnTypeClassifierChanging3(object sender, PropChangeEventArgs eventArgs)
        {
            // A redefining end may only take a type that is a kind of the redefined end's type.
            if (IsRedefines && !((ITypeClassifier)eventArgs.NewValue).IsKindOf(RedefinedAssociationEnd.TypeClassifier))
                throw new InvalidOperation(Resources.ErrorStrings.PropertiesTypesMismatch);
            // Removes the other end from the old type's redefinables; OnTypeClassifierChanged adds
            // it to the new type, so together they move it.
            if (((Association)Owner).IsValidBinary)
                ExecuteCommand(new RemoveRedefinableCommand((TypeClassifier)TypeClassifier, OtherEnd));
        }

        protected void OnTypeClassifierChanged(object sender, PropChangeEventArgs eventArgs)
        {
            if (((Association)Owner).IsValidBinary)
                ExecuteCommand(new AddRedefinableCommand((TypeClassifier)TypeClassifier, OtherEnd, -1));
        }

        protected void OnRedefinedAssociationEndChanging(object sender, PropChangeEventArgs eventArgs)
        {
            // A null new value clears the redefinition and skips every check.
            var property = (IAssociationEnd)eventArgs.NewValue;
            if (property == null)
                return;
            if (!TypeClassifier.IsKindOf(property.TypeClassifier))
                throw new InvalidOperation(Resources.ErrorStrings.PropertiesTypesMismatch);
            // Refuses to let an end redefine itself, reusing the type-mismatch error.
            if (property.Id == Id)
                throw new InvalidOperation(Resources.ErrorStrings.PropertiesTypesMismatch);
        }

        protected void OnRedefinedAssociationEndChanged(object sender, PropChangeEventArgs eventArgs)
        {
            // After the switch, copies visibility, static, read-only, aggregation and navigability
            // from the new target into the local properties, raising change events. When the
            // redefinition was cleared, the local values stay as they were.
            OnRedefinedAssociationEndValueChange();
            var associationEnd = RedefinedAssociationEnd;
            if (associationEnd == null)
                return;
            EvpVisibility.SetValueAndRaise(associationEnd.Visibility);
            EvpIsStatic.SetValueAndRaise(associationEnd.IsStatic);
            EvpIsReadOnly.SetValueAndRaise(associationEnd.IsReadOnly);
            EvpAggregation.SetValueAndRaise(associationEnd.Aggregation);
            EvpIsNavigable.SetValueAndRaise(associationEnd.IsNavigable);
        }

        protected void OnRedefinedAssociationEndValueChange()
        {
            // Only a valid binary association has another end whose type classifier must recompute
            // its redefinable elements.
            if (((Association)Owner).IsValidBinary)
                ((TypeClassifier)OtherEnd.TypeClassifier).RecomputeRedefinableElements();
        }

        protected void OnSubsettedElementsChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            // Adapts the collection-change event to the same recomputation.
            OnRedefinedAssociationEndValueChange();
        }
        #endregion
    }
}
