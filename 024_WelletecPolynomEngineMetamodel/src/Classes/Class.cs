using System.Diagnostics.CodeAnalysis;
using System;
using Welletec.Polynom.Engine.Metamodel.Collections;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Resources;
using Welletec.Polynom.Engine.Metamodel.Undo;
using IModel = Welletec.Polynom.Engine.Metamodel.Interfaces.IModel;
using IAssociation = Welletec.Polynom.Engine.Metamodel.Interfaces.IAssociation;
using IClass = Welletec.Polynom.Engine.Metamodel.Interfaces.IClass;
using IAssociationEnd = Welletec.Polynom.Engine.Metamodel.Interfaces.IAssociationEnd;
using IPureCollection = Welletec.Polynom.Engine.Metamodel.Interfaces.IPureCollection<string>;
using IClassifier = Welletec.Polynom.Engine.Metamodel.Interfaces.IClassifier;
using IInterface = Welletec.Polynom.Engine.Metamodel.Interfaces.IInterface;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    /// <summary>
    ///  Represents a class
    /// </summary>
    internal class Class : BehavioredClassifier, IClass
    {
        /// <summary> The inversion of the SuperClasses property </summary>
        private readonly SubsettedCollection<IClass, IClassifier> _subClasses;
        /// <summary> Collection for the 'AllSuperClasses' property </summary>
        private readonly SubsettedCollection<IClass, IClassifier> _allSuperClasses;
        
        /// <summary> The 'SuperClass' property container </summary>        
        public readonly EventedProperty<IClass> EvpSuperClass;
        /// <summary> The 'Association' property container </summary>        
        public readonly EventedProperty<IAssociation> EvpAssociation;
        /// <summary> The 'IsLeaf' property container </summary>        
        public readonly EventedProperty<bool> EvpIsLeaf;

        /// <summary> The value by which to block the disintegration of this class into a classifier and a set of elements </summary>
        public readonly EventedProperty<bool> EvpIsPersistent;
        /// <summary> The value of the property 'IsStatic' </summary>
        public readonly EventedProperty<bool> EvpIsStatic;
        /// <summary> The 'IsAbstract' property container </summary>
        public readonly EventedProperty<bool> EvpIsAbstract;

        /// <summary> roles for association </summary>
        private readonly PureCollection<string> _roles;

        /// <summary> The leaf class </summary>
        public bool IsLeaf {
            get { return EvpIsLeaf.Value; }
            set { EvpIsLeaf.Value = value; }
        }

        /// <summary> Association </summary>
        public IAssociation Association {
            get { return EvpAssociation.Value; }
            set { EvpAssociation.Value = value; }
        }

        /// <summary> Is this class an association </summary>
        public bool IsAssociation {
            get { return Association != null; }
        }

        /// <summary> Roles for association </summary>
        public Interfaces.IPureCollection<string> Roles {
            get { return _roles; }
        }

        /// <summary> Subclasses, inversion of SuperClasses </summary>
        public Interfaces.IElementCollection<IClass> SubClasses {
            get { return _subClasses; }
        }

        /// <summary> The value by which to block the disintegration of this class into a classifier and a set of elements </summary>
        public bool IsPersistent {
            get { return EvpIsPersistent.Value; }
            set { EvpIsPersistent.Value = value; }
        }

        /// <summary> The value of the property 'IsStatic' </summary>
        public bool IsStatic {
            get { return EvpIsStatic.Value; }
            set { EvpIsStatic.Value = value; }
        }

        public void UpdateRole(int index, string roleName) {
            _roles[index] = roleName;
        }

        /// <summary>The parent class</summary>
        public IClass SuperClass {
            get { return EvpSuperClass.Value; }
            set { EvpSuperClass.Value = value; }
        }

        /// <summary> All the super classes </summary>
        public Interfaces.IElementCollection<IClass> AllSuperClasses {
            get { return _allSuperClasses; }
        }

        /// <summary>The value of the property 'IsAbstract'</summary>
        public bool IsAbstract {
            get { return EvpIsAbstract.Value; }
            set { EvpIsAbstract.Value = value; }
        }

        /// <summary>
        ///  Constructor
        /// </summary>
        /// <param name="model">The Model to host new class</param>
        /// <param name="id">The new class ID</param>
        /// <param name="name">The new class name</param>
        [SuppressMessage("ReSharper", "UnassignedGetOnlyAutoProperty")]
        public Class(IModel model, Guid id, string name)
            : base(model, id, name, ClassifierType.Class, ElementKind.Class) {
            //Init collections
            _subClasses = new SubsettedCollection<IClass, IClassifier>(SubClassifiers);
            _roles = new PureCollection<string>(model);

            _allSuperClasses = new SubsettedCollection<IClass, IClassifier>(AllSuperClassifiers) { ExternalEventsEnabled = true };

            //init events handling
            EvpSuperClass = new EventedProperty<IClass>(this, nameof(SuperClass));
            EvpAssociation = new EventedProperty<IAssociation>(this, nameof(Association));
            EvpIsLeaf = new EventedProperty<bool>(this, nameof(IsLeaf));
            EvpIsPersistent = new EventedProperty<bool>(this, nameof(IsPersistent));
            // Persistence defaults to true, so a new class is kept whole rather than split into a
            // classifier and elements until this is cleared. SetValue is used here so the default
            // is set directly rather than through a recorded command.
            EvpIsPersistent.SetValue(true); // Set default value
            EvpIsAbstract = new EventedProperty<bool>(this, nameof(IsAbstract));
            EvpIsStatic = new EventedProperty<bool>(this, nameof(IsStatic));

            EvpSuperClass.Changing += OnSuperClassChanging;
            EvpSuperClass.Changed += OnSuperClassChanged;
            EvpAssociation.Changing += OnAssociationChanging;
            EvpAssociation.Changed += OnAssociationChanged;

            // Outside events are only turned on after the SubClasses collection is built and the
            // evented properties are wired.
            _subClasses.ExternalEventsEnabled = true;

            // When the model manager has a system model, every new class starts as a subclass of
            // its core object class. This assignment goes through the Changing and Changed
            // handlers, so it is checked and recorded like any other superclass change.
            if (model.ModelManager.SysModel != null) {
                SuperClass = model.ModelManager.SysModel.CoreObjectClass;
            }
        }

        public override void Delete() {
            ((Package)Owner).DeleteClass(this);
        }
        /// <summary>
        /// Roles are updated first, and then the change is recorded as an undoable command on the
        /// association property.
        /// </summary>
        public void SetAssociation(IAssociation association) {
            UpdateRoles(association);
            ExecuteCommand(new PropertyValueChangeCommand<IAssociation>(EvpAssociation, association));
        }

        public override void Realize(IInterface realizingInterface) {
            base.Realize(realizingInterface);
            ((Interface)realizingInterface).AppendClass(this);
        }

        public override void Unrealize(IInterface unrealizingInterface) {
            base.Unrealize(unrealizingInterface);
            ((Interface)unrealizingInterface).RemoveClass(this);
        }

        /// <summary>
        /// Update roles for association
        /// </summary>
        /// <param name="association"></param>
        public void UpdateRoles(IAssociation association) {
            // A null association drops all role names. Otherwise the list is padded with empty
            // strings up to two entries, one per role, and any names already there are kept.
            if (association == null) _roles.Clear();
            else while (_roles.Count < 2) _roles.Add("");
            
            // The ends of the current association are removed as redefinables before the new one's
            // ends are added, so a class never holds ends from two associations.
            if (EvpAssociation.Value != null) {
                foreach (var end in EvpAssociation.Value.AssociationEnds) {
                    ExecuteCommand(new RemoveRedefinableCommand(this, end));
                }
            }
            
            // Only a binary association adds its ends. With any other arity the roles are still
            // padded but no ends are added.
            if (association == null || association.Arity != 2) return;
            
            foreach (IAssociationEnd end in association.AssociationEnds) {
                ExecuteCommand(new AddRedefinableCommand(this, end));
            }
        }

        /// <summary>
        ///  The method is called when the value of the property SuperClass changes
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">PropChangeEventArgs</param>
        protected void OnSuperClassChanging(object sender, PropChangeEventArgs eventArgs) {
            // This runs before the new value is stored, so a throw here leaves the current
            // superclass unchanged.
            IClass newSuperClass = (IClass)eventArgs.NewValue;

            if (newSuperClass != null) {
                // A leaf class cannot be inherited from.
                if (newSuperClass.IsLeaf) throw new InvalidOperation(string.Format(ErrorStrings.SuperClassIsLeaf, newSuperClass.Name));
                // If the new parent is already a kind of this class, the hierarchy would form a
                // cycle, so the change is refused.
                if (newSuperClass.IsKindOf(this)) throw new InvalidOperation(ErrorStrings.InvalidSuperClass);
            }

            // The link to the old superclass is removed while it is still the stored value. Once
            // the change completes, that reference is gone.
            if (EvpSuperClass.Value != null) {
                ExecuteCommand(new RemoveSuperCommand(this, EvpSuperClass.Value));
                RemoveSuperClassifierAdditional(EvpSuperClass.Value);
            }
        }

        /// <summary>
        ///  The method is called when the value of the property SuperClass changes
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">PropChangeEventArgs</param>
        protected void OnSuperClassChanged(object sender, PropChangeEventArgs eventArgs) {
            // By this point the property already holds the new value, so the link is added to the
            // class that was just set.
            if (EvpSuperClass.Value != null) {
                ExecuteCommand(new AddSuperCommand(this, EvpSuperClass.Value));
            }
        }

        /// <summary>
        /// Called when the Association property changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        protected void OnAssociationChanging(object sender, PropChangeEventArgs eventArgs) {
            // A class and its association must share the same owning package.
            if (eventArgs.NewValue != null && ((IAssociation)eventArgs.NewValue).Owner != Owner) {
                throw new InvalidArgument(ErrorStrings.ClassAssociationNotInOnePackage);
            }
            
            // The old association is detached from this class before the roles and redefinables
            // are switched to the new one.
            if (EvpAssociation.Value != null) {    
                ((Association)EvpAssociation.Value).SetClass(null);
            }

            UpdateRoles((IAssociation)eventArgs.NewValue);
        }

        /// <summary>
        /// Called when the Association property changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        protected void OnAssociationChanged(object sender, PropChangeEventArgs eventArgs) {
            // The back-reference is set only after the property holds the new association, so the
            // two sides point at each other.
            if (EvpAssociation.Value != null) {
                ((Association)EvpAssociation.Value).SetClass(this); 
            }
        }

    }
}
