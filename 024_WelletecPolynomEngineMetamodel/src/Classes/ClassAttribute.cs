using System;
using System.Diagnostics.CodeAnalysis;
using Welletec.Polynom.Engine.Metamodel.Collections;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Resources;
using IElementCollection = Welletec.Polynom.Engine.Metamodel.Interfaces.IElementCollection<Welletec.Polynom.Engine.Metamodel.Interfaces.IClassAttribute>;
using IModel = Welletec.Polynom.Engine.Metamodel.Interfaces.IModel;
using IBehavioredClassifier = Welletec.Polynom.Engine.Metamodel.Interfaces.IBehavioredClassifier;
using IClassAttribute = Welletec.Polynom.Engine.Metamodel.Interfaces.IClassAttribute;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    /// <summary>
    /// Represents the class attribute
    /// </summary>
    internal class ClassAttribute : Property, IClassAttribute
    {
        /// <summary>The inversion of the RedefinedClassAttribute property</summary>
        private readonly SubsettedCollection<IClassAttribute, Interfaces.IRedefinableElement> _redefiningAttributes;
        
        public readonly EventedProperty<bool> EvpIsPersistent;

        /// <summary>Label for class attribute</summary>
        [SuppressMessage("ReSharper", "UseNameofExpressionForPartOfTheString")]
        public override string Name {
            // A redefining attribute takes its name from the attribute it redefines. Setting the
            // name writes through to that attribute and also stores it locally.
            get=> IsRedefines? RedefinedAttribute.Name: base.Name;
            set {
                if (IsRedefines) RedefinedAttribute.Name = value;
                base.Name = value;
            }
        }
        
        /// <summary> The value by which to block the disintegration of this attribute into an attribute and a set of elements </summary>
        public bool IsPersistent {
            get => EvpIsPersistent.Value;
            set => EvpIsPersistent.Value = value;
        }

        /// <summary>Class attribute belongs to specified class</summary>
        public new IBehavioredClassifier Owner {
            get => (IBehavioredClassifier)base.Owner;
            set => base.Owner = value;
        }

        /// <summary>Redefined attribute</summary>
        public IClassAttribute RedefinedAttribute {
            get => (IClassAttribute)EvpRedefinedElement.Value;
            set => EvpRedefinedElement.Value = (RedefinableElement)value;
        }

        public IElementCollection RedefiningAttributes {
            get => _redefiningAttributes;
        }
            
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="model">Model</param>
        /// <param name="id">Id</param>
        /// <param name="name">Label</param>
        [SuppressMessage("ReSharper", "UnassignedGetOnlyAutoProperty")]
        public ClassAttribute(IModel model, Guid id, string name)
        : base(model, id, name, ElementKind.ClassAttribute) {
            _redefiningAttributes = new SubsettedCollection<IClassAttribute, Interfaces.IRedefinableElement>(RedefiningElements); 

            //init events handling
            EvpIsPersistent = new EventedProperty<bool>(this, nameof(IsPersistent));
            // Persistence defaults to true, so the attribute is not split into an attribute and a
            // set of elements unless this is cleared.
            EvpIsPersistent.SetValue(true); // Set default value

            // Change events for the inherited redefined-element property are reported under the
            // name RedefinedAttribute.
            EvpRedefinedElement.PropertyName = "RedefinedAttribute";
            
            EvpRedefinedElement.Changing += OnRedefinedAttributeChanging;
            EvpRedefinedElement.Changed += OnRedefinedAttributeChanged;
            _redefiningAttributes.ExternalEventsEnabled = true;
        }
        
        public override void Delete() {
            //Detaching of attribute is made in the owner
            Owner?.DeleteAttribute(this);
        }

        /// <summary>Remove redefinition references</summary>
        public void RemoveOverrideAttributes() {
            // Each pass clears one redefinition, which removes that attribute from the inverse
            // collection, so the loop ends when none are left. If clearing did not shrink the
            // collection, the loop would never stop.
            while (RedefiningAttributes.Count != 0) {
                RedefiningAttributes[0].RedefinedAttribute = null;
            }
        }

        /// <summary>
        /// Determining the types.
        /// </summary>
        /// <param name="sender">Parameters package.</param>
        /// <param name="eventArgs">Resulting package.</param>
        protected void OnRedefinedAttributeChanging(object sender, PropChangeEventArgs eventArgs)
        {
            // Clearing the redefinition is always allowed. Only a non-null target is checked.
            var redefinedElement = (IClassAttribute)eventArgs.NewValue;
            // Null is valid value
            if (redefinedElement == null) return;

	        //Check classifiers of the properties
            if (!Owner.AllRedefinableAttributes.Contains(redefinedElement)) {
                throw new InvalidOperation(ErrorStrings.AttributeClassifiersMismatch);
            }
            
            // Check types of the properties 
            // Check the types only in the change
            if (!(TypeClassifier.IsKindOf(redefinedElement.TypeClassifier))) {
                throw new InvalidOperation(ErrorStrings.PropertiesTypesMismatch);
            }
        }

        /// <summary>
        /// Redefining the properties.
        /// </summary>
        /// <param name="sender">Parameters package.</param>
        /// <param name="eventArgs">Resulting package.</param>
        protected void OnRedefinedAttributeChanged(object sender, PropChangeEventArgs eventArgs)
        {
            // The owner's redefinable elements are recomputed before anything else, including when
            // the redefinition is cleared. The cast assumes the owner is a Class.
            OnRedefinedAttributeSetValue();
            var redefinedAttribute = RedefinedAttribute;
            if (redefinedAttribute == null) return;

            // Name, visibility, the static flag and the read-only flag are copied from the
            // redefined attribute. Each copy raises its own change event.
            EvpName.SetValueAndRaise(redefinedAttribute.Name);
            EvpVisibility.SetValueAndRaise(redefinedAttribute.Visibility);
            EvpIsStatic.SetValueAndRaise(redefinedAttribute.IsStatic);
            EvpIsReadOnly.SetValueAndRaise(redefinedAttribute.IsReadOnly);
        }

        /// <summary>
        /// This class need types info, which is owned by the schema.
        /// </summary>
        protected void OnRedefinedAttributeSetValue()
        {
            ((Class)Owner).RecomputeRedefinableElements();
        }
    }
}
