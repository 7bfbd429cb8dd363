using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Metamodel.Collections;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Resources;
using Welletec.Polynom.Engine.Metamodel.Undo;
namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    /// <summary>
    /// Classifier that owns attributes, operations, association ends and realised interfaces; every
    /// structural change runs through undoable commands so one user action can be undone as a unit.
    /// </summary>
    internal abstract class BehavioredClassifier : TypeClassifier, IBehavioredClassifier
    {
        #region Properties

        /// <summary>
        /// Each subsetted collection is a typed view over a base collection passed in the
        /// constructor, so the base collection must already exist when these are built.
        /// </summary>
        private readonly SubsettedCollection<IInterface, IClassifier> _superInterfaces;
        /// <summary>
        /// Super-interfaces of classifier.
        /// </summary>
        public IElementCollection<IInterface> SuperInterfaces => _superInterfaces;

        private readonly SubsettedCollection<IInterface, IClassifier> _allSuperInterfaces;
        /// <summary>
        /// All super-interfaces of classifier: super and derived.
        /// </summary>
        public IElementCollection<IInterface> AllSuperInterfaces => _allSuperInterfaces;

        private readonly SubsettedCollection<IOperation, IRedefinableElement> _operations;
        /// <summary>
        /// This classifier operations.
        /// </summary>
        public IElementCollection<IOperation> Operations => _operations;

        private readonly SubsettedCollection<IOperation, IRedefinableElement> _allOperations;
        /// <summary>
        /// Classifier and its super operations.
        /// </summary>
        public IElementCollection<IOperation> AllOperations => _allOperations;

        /// <summary>
        /// All redefinable operations of classifier: operations of its super classifiers.
        /// </summary>
        public IElementCollection<IOperation> AllRedefinableOperations
        {
            get
            {
                // Duplicates are filtered by hand below: an operation inherited through two super
                // classifiers (diamond) appears once.
                var operations = new ElementCollection<IOperation>(null, true);
                // Only behaviour-carrying supers contribute; other super classifiers have no
                // operations here.
                foreach (var classifier in SuperClassifiers.OfType<BehavioredClassifier>())
                    foreach (var operation in classifier.AllOperations)
                    {
                        if (!operations.Contains(operation))
                        {
                            operations.Add(operation);
                        }
                    }

                return operations;
            }
        }

        private readonly SubsettedCollection<IClassAttribute, IRedefinableElement> _attributes;
        /// <summary>
        /// Collection of all attributes of this classifier and its super classifiers.
        /// </summary>
        public IElementCollection<IClassAttribute> AllAttributes => _allAttributes;

        private readonly SubsettedCollection<IClassAttribute, IRedefinableElement> _allAttributes;
        /// <summary>
        /// Collection of attributes of this classifier.
        /// </summary>
        public IElementCollection<IClassAttribute> Attributes => _attributes;

        /// <summary>
        /// Collection of redefinable attributes of this classifier: attributes of its super classifiers.
        /// </summary>
        public IElementCollection<IClassAttribute> AllRedefinableAttributes
        {
            get
            {
                var attributes = new ElementCollection<IClassAttribute>(null, true);
                // With no super classifiers the result is an empty collection, never null.
                if (SuperClassifiers.Count == 0)
                {
                    return attributes;
                }
                // Unlike the operations getter, no duplicate check is made here, so an attribute
                // reachable through two super classifiers is added once per path.
                foreach( var b in SuperClassifiers.OfType<IBehavioredClassifier>())
                {
                    attributes.AddRange(b.AllAttributes);
                }
                return attributes;
            }
        }

        /// <summary>
        /// Find attribute by name.
        /// </summary>
        /// <param name="name">Attribute name.</param>
        /// <returns>Founded attribute.</returns>
        public IClassAttribute this[string name] => _allAttributes[name];

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        protected BehavioredClassifier(IModel model, Guid id, string name, ClassifierType type, ElementKind kind) :
            base(model, id, name, type, kind)
        {
            // Attributes and operations subset the classifier's own redefinable elements, while
            // the "all" collections subset the inherited set; super-interfaces subset the super
            // classifiers.
            _attributes = new SubsettedCollection<IClassAttribute, IRedefinableElement>(RedefinableElements) { ExternalEventsEnabled = true };
            _allAttributes = new SubsettedCollection<IClassAttribute, IRedefinableElement>(AllRedefinableElements) { ExternalEventsEnabled = true };
            _superInterfaces = new SubsettedCollection<IInterface, IClassifier>(SuperClassifiers) { ExternalEventsEnabled = true };
            _allAssociationEnds = new SubsettedCollection<IAssociationEnd, IRedefinableElement>(AllRedefinableElements) { ExternalEventsEnabled = true };
            _thisAssociationEnds = new SubsettedCollection<IAssociationEnd, IRedefinableElement>(ThisRedefinableElements) { ExternalEventsEnabled = true };
            _allSuperInterfaces = new SubsettedCollection<IInterface, IClassifier>(AllSuperClassifiers) { ExternalEventsEnabled = true };
            _operations = new SubsettedCollection<IOperation, IRedefinableElement>(RedefinableElements) { ExternalEventsEnabled = true };
            _allOperations = new SubsettedCollection<IOperation, IRedefinableElement>(AllRedefinableElements) { ExternalEventsEnabled = true };
        }

        #region IRelationalClass members

        private readonly SubsettedCollection<IAssociationEnd, IRedefinableElement> _allAssociationEnds;
        /// <summary>
        /// All association ends of associations which properties of classifier type.
        /// </summary>
        public IElementCollection<IAssociationEnd> AllAssociationEnds => _allAssociationEnds;

        private readonly SubsettedCollection<IAssociationEnd, IRedefinableElement> _thisAssociationEnds;
        /// <summary>
        /// All association ends of associations which properties of this classifier type.
        /// </summary>
        public IElementCollection<IAssociationEnd> AssociationEnds => _thisAssociationEnds;

        #endregion

        #region Methods

        private IClassAttribute AppendAttribute(IClassAttribute iAttribute, VisibilityKind visibility = VisibilityKind.Public, ITypeClassifier typeClassifier = null)
        {
            // Owner, visibility, type, model registration and membership form one undo group, so a
            // single undo removes the whole attribute.
            BeginUndoGroup();
            try
            {
                // The cast requires the concrete ClassAttribute; any other IClassAttribute
                // implementation throws InvalidCastException.
                var classAttribute = (ClassAttribute)iAttribute;
                classAttribute.Owner = this;
                classAttribute.Visibility = visibility;
                if (typeClassifier != null)
                {
                    classAttribute.TypeClassifier = typeClassifier;
                }
                // The attribute is registered in the model before it joins the collection; undo
                // reverses this order.
                ExecuteCommand(new AddToModelCommand(classAttribute));
                // Index -1 appends at the end of the collection.
                ExecuteCommand(new AddRedefinableCommand(this, iAttribute, -1));
                return iAttribute;
            }
            finally
            {
                EndUndoGroup();
            }
        }

        /// <summary>
        /// Create new attribute and append attribute to collection of attributes.
        /// </summary>
        /// <param name="name">Attribute name.</param>
        /// <param name="visibility">Attribute visibility.</param>
        /// <returns>Class attribute with given name and visibility.</returns>
        public IClassAttribute CreateAttribute(string name, VisibilityKind visibility)
        {
            return AppendAttribute(new ClassAttribute(Model, Guid.NewGuid(), name), visibility);
        }

        /// <summary>
        /// Create new attribute and append attribute to collection of attributes.
        /// </summary>
        /// <param name="name">Attribute name.</param>
        /// <param name="visibility">Attribute visibility.</param>
        /// <param name="type">Data type of attribute.</param>
        /// <returns>Class attribute with given name and visibility.</returns>
        public IClassAttribute CreateAttribute(string name, VisibilityKind visibility, ClassifierType type)
        {
            // The type indexes the global primitive type table, so it must name a primitive data
            // type.
            return AppendAttribute(new ClassAttribute(Model, Guid.NewGuid(), name), visibility, GlobalData.PrimitiveDataTypes[type]);
        }

        /// <summary>
        /// Create new attribute and append attribute to collection of attributes.
        /// </summary>
        /// <param name="id">Unique id.</param>
        /// <param name="name">Attribute name.</param>
        /// <param name="visibility">Attribute visibility.</param>
        /// <returns>Class attribute with given name and visibility.</returns>
        public IClassAttribute CreateAttribute(Guid id, string name, VisibilityKind visibility)
        {
            return AppendAttribute(new ClassAttribute(Model, id, name), visibility);
        }

        /// <summary>
        /// Create new attribute and append attribute to collection of attributes.
        /// </summary>
        /// <param name="name">Attribute name.</param>
        /// <param name="visibility">Attribute visibility.</param>
        /// <param name="classifier">Data classifier of attribute.</param>
        /// <returns>Class attribute with given name and visibility.</returns>
        public IClassAttribute CreateAttribute(string name, VisibilityKind visibility, ITypeClassifier classifier)
        {
            return AppendAttribute(new ClassAttribute(Model, Guid.NewGuid(), name), visibility, classifier);
        }


        /// <summary>
        /// Delete attribute.
        /// </summary>
        /// <param name="iAttribute">Attribute to delete. Should contains in this attribute collection.</param>
        public void DeleteAttribute(IClassAttribute iAttribute)
        {
            if (iAttribute == null)
            {
                throw new InvalidArgument("attribute");
            }
            // Only the classifier's own attributes can be deleted; inherited ones are rejected
            // even though the indexer can find them.
            if (!_attributes.Contains(iAttribute))
            {
                throw new InvalidOperation(ErrorStrings.ClassAttributeNotExists);
            }
            BeginUndoGroup();
            try
            {
                // Leaving the collection comes first; slots and overriding attributes are then
                // cleared, and the attribute leaves the model last.
                ExecuteCommand(new RemoveRedefinableCommand(this, iAttribute));
                RemovePropertySlots(iAttribute);
                var attribute = (ClassAttribute)iAttribute;
                attribute.RemoveOverrideAttributes();
                ExecuteCommand(new RemoveFromModelCommand(attribute));
            }
            finally
            {
                EndUndoGroup();
            }
        }

        /// <summary>
        /// Realize super interface.
        /// </summary>
        /// <param name="realizingInterface">Realizing super-interface. 
        /// The classifier on which this method is invoked, should realize this interface.</param>
        public virtual void Realize(IInterface realizingInterface)
        {
            if (realizingInterface== null)
            {
                throw new InvalidArgument("realizingInterface");
            }
            // Rejects an interface that is already a kind of this classifier, because realizing it
            // would make the inheritance cyclic.
            if (realizingInterface.IsKindOf(this))
            {
                throw new InvalidOperation(ErrorStrings.InvalidSuperInterface);
            }
            // Index -1 appends the interface at the end of the super list.
            ExecuteCommand(new AddSuperCommand(this, realizingInterface, -1));
        }

        /// <summary>
        /// Unrealize super interface.
        /// </summary>
        /// <param name="unrealizingInterface">Unrealizing super-interface. 
        /// The classifier on which this method is invoked, should realize this interface.</param>
        public virtual void Unrealize(IInterface unrealizingInterface)
        {
            if (unrealizingInterface == null)
            {
                throw new InvalidArgument("unrealizingInterface");
            }
            BeginUndoGroup();
            try
            {
                // One command inside its own undo group, so anything it triggers is undone
                // together with it.
                ExecuteCommand(new RemoveSuperCommand(this, unrealizingInterface));
            }
            finally
            {
                EndUndoGroup();
            }
        }

        private IOperation AppendOperation(IOperation iOperation, VisibilityKind visibility = VisibilityKind.Public)
        {
            BeginUndoGroup();
            try
            {
                // Same order as for attributes: set owner and visibility, register in the model,
                // then add to the collection.
                var operation = (Operation)iOperation;
                operation.Owner = this;
                operation.Visibility = visibility;
                ExecuteCommand(new AddToModelCommand(operation));
                ExecuteCommand(new AddRedefinableCommand(this, iOperation, -1));
                return iOperation;
            }
            finally
            {
                EndUndoGroup();
            }
        }

        /// <summary>
        /// Create new operation.
        /// </summary>
        /// <param name="name">Operation name.</param>
        /// <param name="visibility">Operation visibility.</param>
        /// <returns>Created operation.</returns>
        public IOperation CreateOperation(string name, VisibilityKind visibility)
        {
            return AppendOperation(new Operation(Model, Guid.NewGuid(), name), visibility);
        }

        /// <summary>
        /// Create new operation.
        /// </summary>
        /// <param name="id">Unique id.</param>
        /// <param name="name">Operation name.</param>
        /// <param name="visibility">Operation visibility.</param>
        /// <returns>Created operation.</returns>
        public IOperation CreateOperation(Guid id, string name, VisibilityKind visibility)
        {
            return AppendOperation(new Operation(Model, id, name), visibility);
        }

        /// <summary>
        /// Delete operation.
        /// </summary>
        /// <param name="operation">Operation to delete. Should contains in this operation collection.</param>
        public void DeleteOperation(IOperation operation)
        {
            if (operation == null)
            {
                throw new InvalidArgument("operation");
            }
            // Only operations declared here can be deleted, not inherited ones.
            if (!_operations.Contains(operation))
            {
                throw new InvalidOperation(ErrorStrings.OperationNotExists);
            }
            BeginUndoGroup();
            try
            {
                ExecuteCommand(new RemoveRedefinableCommand(this, operation));
                // Clearing a redefinition is assumed to drop that operation from
                // RedefiningOperations; the loop always reads index 0 and ends when the list is
                // empty.
                while (operation.RedefiningOperations.Count != 0)
                {
                    operation.RedefiningOperations[0].RedefinedOperation = null;
                }
                // The operation leaves the model only after nothing redefines it.
                ExecuteCommand(new RemoveFromModelCommand((Operation)operation));
            }
            finally
            {
                EndUndoGroup();
            }
        }


        /// <summary>
        /// Cascade reset redefinitions of operations, attributes and association ends from super classifier.
        /// </summary>
        /// <param name="superClassifier">Super classifier.</param>
        protected void RemoveSuperClassifierAdditional(IClassifier superClassifier)
        {
            // Clears each redefinition that points into the removed super classifier, so nothing
            // refers to an element that is no longer inherited.
            foreach (var operation in _operations.Where(operation => operation.RedefinedOperation != null)
                .Where(operation => operation.RedefinedOperation.Owner == superClassifier))
            {
                operation.RedefinedOperation = null;
            }
            foreach (var attribute in Properties.OfType<IClassAttribute>()
                .Where(attribute => attribute.RedefinedAttribute != null)
                .Where(attribute => attribute.RedefinedAttribute.Owner == superClassifier))
            {
                attribute.RedefinedAttribute = null;
            }
            foreach (var associationEnd in Properties.OfType<IAssociationEnd>()
                .Where(associationEnd => associationEnd.RedefinedAssociationEnd != null)
                .Where(associationEnd => associationEnd.RedefinedAssociationEnd.TypeClassifier == superClassifier))
            {
                associationEnd.RedefinedAssociationEnd = null;
            }
        }

        #endregion
    }
}
