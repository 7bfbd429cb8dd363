/*
 * Base for named, identifiable model elements: the id, name and description live in evented
 * properties, and applied stereotypes are kept as instance specifications. Stereotype values are
 * reached in two steps: an attribute's owning stereotype picks the applied instance, and that
 * instance then supplies the value. ApplyStereotype and RemoveStereotype go through ExecuteCommand
 * as undoable commands, while AddStereotypeInstance and RemoveStereotypeInstance change the
 * collection directly. Equality and hashing depend only on the Id.
 */
using System;
using System.Linq;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Collections;
using Welletec.Polynom.Engine.Metamodel.Resources;
using Welletec.Polynom.Engine.Metamodel.Undo;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    internal abstract class ModelElement : Element, IModelElement
    {
        /// <summary>
        /// At most one instance per stereotype classifier is allowed, but only ApplyStereotype
        /// checks this; the direct Add/Remove methods do not.
        /// </summary>
        private readonly ElementCollection<IInstanceSpecification> _appliedStereotypes;

        /// <summary>
        /// Public so that code outside can reach the evented property objects, not just the plain
        /// property values.
        /// </summary>
        public readonly EventedProperty<Guid> EvpId;
        public readonly EventedProperty<string> EvpName;
        public readonly EventedProperty<string> EvpDescription;

        #region IModelElement Members

        public Guid Id
        {
            get { return EvpId.Value; }
            set { EvpId.Value = value; }
        }

        public virtual string Name
        {
            get { return EvpName.Value; }
            set { EvpName.Value = value; }
        }

        public string Description
        {
            get { return EvpDescription.Value; }
            set { EvpDescription.Value = value; }
        }

        public ElementKind Kind { get; }

        public IElementCollection<IInstanceSpecification> AppliedStereotypes
        {
            get { return _appliedStereotypes; }
        }

        /// <summary>
        /// Returns the first applied instance whose Classifier is the given stereotype, or null if
        /// that stereotype is not applied.
        /// </summary>
        public IInstanceSpecification this[IStereotype stereotype]
        {
            get
            {
                return _appliedStereotypes.FirstOrDefault(item => item.Classifier == stereotype);
            }
        }

        /// <summary>
        /// Looks up the instance of the attribute's Owner stereotype and then asks that instance
        /// for the value. The result is null when the owner stereotype is not applied to this
        /// element.
        /// </summary>
        public IValueSpecification this[IStereotypeAttribute stereotypeAttribute]
        {
            get
            {
                if (stereotypeAttribute == null)
                {
                    throw new InvalidArgument("StereotypeAttribute");
                }
                return this[stereotypeAttribute.Owner]?[stereotypeAttribute];
            }
        }

        #endregion
        
        #region Constructors

        /// <summary>
        /// Kind is fixed at construction. The initial id and name are set through SetValue before
        /// the Changing handler is attached, and a null name is stored as an empty string.
        /// </summary>
        protected ModelElement(IModel model, Guid id, string name, ElementKind kind) : base(model)
        {
            // Not settable
            Kind = kind;

            EvpId = new EventedProperty<Guid>(this, "Id");
            EvpName = new EventedProperty<string>(this, "Name");
            EvpDescription = new EventedProperty<string>(this, "Description");

            EvpId.SetValue(id);
            EvpName.SetValue(name ?? "");

            // From this point on, any attempt to set Name to null is rejected by OnNameChanging.
            EvpName.Changing += OnNameChanging;

            // Created last; ExternalEventsEnabled is set in the object initializer.
            _appliedStereotypes = new ElementCollection<IInstanceSpecification>(model, true) {ExternalEventsEnabled = true};
        }

        #endregion

        #region EventHandling

        /// <summary>
        /// Throwing here stops the change, so Name can never be set to null after construction.
        /// </summary>
        protected void OnNameChanging(object sender, PropChangeEventArgs eventArgs)
        {
            if (eventArgs.NewValue == null)
            {
                throw new InvalidOperation(ErrorStrings.NullElementName);
            }
        }

        #endregion

        public void AddToModel()
        {
            if (Model != null)
            {
                ((Model)Model).AddElement(this);
            }
        }

        /// <summary>
        /// Hashes only the Id, to match Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return EvpId.Value.GetHashCode();
        }

        /// <summary>
        /// Two elements are equal when their Ids match, even if they are of different classes, as
        /// long as both implement IModelElement.
        /// </summary>
        public override bool Equals(object obj)
        {
            var mobj = obj as IModelElement;
            if (mobj == null)
            {
                return false;
            }
            return Id == mobj.Id;
        }

        public void RemoveFromModel()
        {
            if (Model != null)
            {
                ((Model)Model).RemoveElement(this);
            }
        }

        public void AddStereotypeInstance(IInstanceSpecification instance, int index = -1)
        {
            _appliedStereotypes.AddElement(instance, index);
        }

        public int RemoveStereotypeInstance(IInstanceSpecification instance)
        {
            return _appliedStereotypes.RemoveElement(instance);
        }

        /// <summary>
        /// Checks run in order before any command is built: a null instance or classifier, a
        /// classifier that is not a stereotype, and a stereotype already applied each throw.
        /// </summary>
        public void ApplyStereotype(IInstanceSpecification instance)
        {
            if (instance == null || instance.Classifier == null)
            {
                throw new InvalidArgument("instance");
            }
            if (instance.Classifier.Type != ClassifierType.Stereotype)
            {
                throw new InvalidOperation(ErrorStrings.NotStereotypeInstance);
            }
            if (_appliedStereotypes.Any(item => item.Classifier == instance.Classifier))
            {
                throw new InvalidOperation(ErrorStrings.StereotypeAlreadyExists);
            }
            // An index of -1 is passed through to AddElement as the position for the new instance.
            ExecuteCommand(new AddStereotypeInstanceCommand(this, instance, -1));
        }

        public void RemoveStereotype(IInstanceSpecification instance)
        {
            ExecuteCommand(new RemoveStereotypeInstanceCommand(this, instance));
        }

        public ILiteralValue GetLiteralValue(IStereotypeAttribute stereotypeAttribute)
        {
            return this[stereotypeAttribute] as ILiteralValue;
        }

        public IInstanceValue GetInstanceValue(IStereotypeAttribute stereotypeAttribute)
        {
            return this[stereotypeAttribute] as IInstanceValue;
        }

        public override string ToString()
        {
            // For example, a class named Order gives: [TypeName] "Order" {guid}.
            return $"[{GetType().Name}] \"{Name}\" {{{Id}}}";
        }
    }
}
