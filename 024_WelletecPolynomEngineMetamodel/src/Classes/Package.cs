/*
 * Implements a model package that owns seven element collections (subpackages, classes,
 * associations, interfaces, enumerations, instance specifications and stereotypes) and creates,
 * deletes, finds and aggregates elements across its subtree. Create* methods build a new element
 * and pass it to a private Append* helper. That helper sets the element's owner plus its
 * visibility or classifier, then runs one add command for this package and one for the model, all
 * between BeginUndoGroup and EndUndoGroup. Delete* methods check their argument, then inside an
 * undo group run remove commands, cut links to related elements and call the model's RemoveAll*
 * methods. The Collect* walks and GetClass take this package's own elements before recursing into
 * subpackages in list order, while RemoveTypeClassifier, RemoveClassifierInstances and
 * RemoveInstanceValues recurse into subpackages first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Metamodel.Collections;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Resources;
using Welletec.Polynom.Engine.Metamodel.Undo;
using ClassifierType = Welletec.Polynom.Engine.Metamodel.Enums.ClassifierType;
using ElementKind = Welletec.Polynom.Engine.Metamodel.Enums.ElementKind;
using VisibilityKind = Welletec.Polynom.Engine.Metamodel.Enums.VisibilityKind;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    /// <summary>
    /// A package's own contents live in the seven fields below; nested content is reached only
    /// through _packages, so every subtree query starts from a package and descends through that
    /// list.
    /// </summary>
    internal class Package : PackageableElement, IPackage
    {
        /// <summary>
        /// Each owned collection is created once in the constructor and never replaced; the public
        /// properties hand out these same instances, so a caller holding one sees later additions
        /// and removals.
        /// </summary>
        private readonly ElementCollection<IPackage> _packages;
        private readonly ElementCollection<IClass> _classes;
        private readonly ElementCollection<IAssociation> _associations;
        private readonly ElementCollection<IInterface> _interfaces;
        private readonly ElementCollection<IEnumeration> _enumerations;
        private readonly ElementCollection<IInstanceSpecification> _instanceSpecifications;
        private readonly ElementCollection<IStereotype> _stereotypes;

        #region public Properties

        public IElementCollection<IPackage> Packages => _packages;
        public IElementCollection<IClass> Classes => _classes;
        public IElementCollection<IAssociation> Associations => _associations;
        public IElementCollection<IInterface> Interfaces => _interfaces;
        public IElementCollection<IEnumeration> Enumerations => _enumerations;
        public IElementCollection<IInstanceSpecification> Instances => _instanceSpecifications;
        public IElementCollection<IStereotype> Stereotypes => _stereotypes;

        /// <summary>
        /// Each read builds a new collection with no model and fills it through
        /// CollectAssociations, so the result reflects the subtree at that moment and every read
        /// walks the tree again.
        /// </summary>
        public IElementCollection<IAssociation> AllAssociations
        {
            get
            {
                ElementCollection<IAssociation> list = new ElementCollection<IAssociation>(null, true);
                CollectAssociations(ref list);
                return list;
            }
        }

        /// <summary>
        /// Same pattern as AllAssociations: this package's classes come first, then each
        /// subpackage's classes depth first, with no duplicate check.
        /// </summary>
        public IElementCollection<IClass> AllClasses
        {
            get
            {
                ElementCollection<IClass> list = new ElementCollection<IClass>(null, true);
                CollectClasses(ref list);
                return list;
            }
        }

        public IElementCollection<IEnumeration> AllEnumerations
        {
            get
            {
                ElementCollection<IEnumeration> list = new ElementCollection<IEnumeration>(null, true);
                CollectEnumerations(ref list);
                return list;
            }
        }

        public IElementCollection<IInterface> AllInterfaces
        {
            get
            {
                ElementCollection<IInterface> list = new ElementCollection<IInterface>(null, true);
                CollectInterfaces(ref list);
                return list;
            }
        }

        /// <summary>
        /// Unlike the other All* properties, the result starts with this package itself. Trace:
        /// with children A and B, and A holding A1, the order is this, A, B, A1, because
        /// CollectPackages adds all direct children before recursing into any of them.
        /// </summary>
        public IElementCollection<IPackage> AllPackages
        {
            get
            {
                ElementCollection<IPackage> list = new ElementCollection<IPackage>(null, true) { this };
                CollectPackages(ref list);
                return list;
            }
        }

        public IElementCollection<IStereotype> AllStereotypes
        {
            get
            {
                ElementCollection<IStereotype> list = new ElementCollection<IStereotype>(null, true);
                CollectStereotypes(ref list);
                return list;
            }
        }

        #endregion

        /// <summary>
        /// The seven owned collections are tied to the given model, while the temporary result
        /// lists built by the All* properties and instance queries pass null instead.
        /// </summary>
        public Package(IModel model, Guid id, string name, ElementKind kind)
            : base(model, id, name, kind)
        {
            // ExternalEventsEnabled is switched on for the owned collections only; the temporary
            // result collections elsewhere in this class do not set it.
            _associations = new ElementCollection<IAssociation>(model, true) { ExternalEventsEnabled = true };
            _classes = new ElementCollection<IClass>(model, true) { ExternalEventsEnabled = true };
            _enumerations = new ElementCollection<IEnumeration>(model, true) { ExternalEventsEnabled = true };
            _instanceSpecifications = new ElementCollection<IInstanceSpecification>(model, true) { ExternalEventsEnabled = true };
            _interfaces = new ElementCollection<IInterface>(model, true) { ExternalEventsEnabled = true };
            _packages = new ElementCollection<IPackage>(model, true) { ExternalEventsEnabled = true };
            _stereotypes = new ElementCollection<IStereotype>(model, true) { ExternalEventsEnabled = true };
        }

        #region protected Methods

        /// <summary>
        /// Adds this package's associations, then recurses into each subpackage, so the caller's
        /// single collection accumulates a depth-first listing. Every child in _packages must be a
        /// Package or the cast throws InvalidCastException. The ref keyword does not change the
        /// result: the parameter is never reassigned, only added to.
        /// </summary>
        protected void CollectAssociations(ref ElementCollection<IAssociation> collection)
        {
            foreach (IAssociation association in _associations)
            {
                collection.Add(association);
            }

            foreach (IPackage item in _packages)
            {
                ((Package)item).CollectAssociations(ref collection);
            }
        }

        protected void CollectClasses(ref ElementCollection<IClass> collection)
        {
            foreach (IClass cls in _classes)
            {
                collection.Add(cls);
            }

            foreach (IPackage item in _packages)
            {
                ((Package)item).CollectClasses(ref collection);
            }
        }

        protected void CollectEnumerations(ref ElementCollection<IEnumeration> collection)
        {
            foreach (IEnumeration enumeration in _enumerations)
            {
                collection.Add(enumeration);
            }

            foreach (IPackage item in _packages)
            {
                ((Package)item).CollectEnumerations(ref collection);
            }
        }

        protected void CollectInterfaces(ref ElementCollection<IInterface> collection)
        {
            foreach (IInterface iface in _interfaces)
            {
                collection.Add(iface);
            }

            foreach (IPackage item in _packages)
            {
                ((Package)item).CollectInterfaces(ref collection);
            }
        }

        /// <summary>
        /// Differs from the other Collect* walks: it adds all direct children in a first loop and
        /// recurses only in a second loop, so each package's children appear together before any
        /// grandchildren.
        /// </summary>
        protected void CollectPackages(ref ElementCollection<IPackage> collection)
        {
            foreach (IPackage package in _packages)
            {
                collection.Add(package);
            }

            // Typing the foreach variable as Package makes the cast implicit; a child that is not
            // a Package throws InvalidCastException here.
            foreach (Package item in _packages)
            {
                item.CollectPackages(ref collection);
            }
        }

        protected void CollectStereotypes(ref ElementCollection<IStereotype> collection)
        {
            foreach (IStereotype Stereotype in _stereotypes)
            {
                collection.Add(Stereotype);
            }

            foreach (IPackage package in _packages)
            {
                ((Package)package).CollectStereotypes(ref collection);
            }
        }

        /// <summary>
        /// Adds a model at most once: a null model is ignored and a model already in the list is
        /// skipped, so the list keeps first-seen order without repeats.
        /// </summary>
        protected static void AddUsedModel(IModel useModel, ref ElementCollection<IModel> usedModels)
        {
            if (useModel == null)
            {
                return;
            }

            if (!usedModels.Contains(useModel))
            {
                usedModels.Add(useModel);
            }
        }

        /// <summary>
        /// Gathers, from this package and then its subpackages, instances whose classifier passes
        /// IsKindOf against the given classifier. The Contains check before each Add lets several
        /// calls share one collection without repeats, which GetAllInstances depends on when it
        /// calls this once per subclassifier.
        /// </summary>
        protected void CollectInstances(IClassifier classifier, ref ElementCollection<IInstanceSpecification> instances)
        {
            foreach (IInstanceSpecification instance in _instanceSpecifications.Where(item => item.Classifier.IsKindOf(classifier)))
            {
                if (!instances.Contains(instance))
                {
                    instances.Add(instance);
                }
            }

            foreach (Package item in _packages)
            {
                item.CollectInstances(classifier, ref instances);
            }
        }

        /// <summary>
        /// Collects the models, other than the given one, that this subtree refers to through
        /// superclasses, superinterfaces, attribute types, parameter types, association end and
        /// qualifier types, and instance classifiers. Each hit goes through AddUsedModel, so each
        /// model is listed once; subpackages are visited after this package's own elements. The
        /// method is virtual, so a derived package can extend the set.
        /// </summary>
        protected virtual void CollectActuallyUsedModels(IModel model, ref ElementCollection<IModel> usedModels)
        {
            foreach (IClass cls in _classes)
            {
                // A class may have no superclass, so SuperClass is tested for null before its
                // model is read.
                if (cls.SuperClass != null && cls.SuperClass.Model != model)
                {
                    AddUsedModel(cls.SuperClass.Model, ref usedModels);
                }

                foreach (IInterface superInterface in cls.SuperInterfaces.Where(si => si.Model != model))
                {
                    AddUsedModel(superInterface.Model, ref usedModels);
                }

                foreach (IClassAttribute attribute in cls.Attributes.Where(attr => attr.TypeClassifier.Model != model))
                {
                    AddUsedModel(attribute.TypeClassifier.Model, ref usedModels);
                }

                // Parameters of every operation are flattened into one sequence and filtered to
                // foreign types before AddUsedModel drops repeats.
                foreach (IParameter parameter in cls.Operations.SelectMany(operation => operation.Parameters.
                                                                           Where(parameter => parameter.TypeClassifier.Model != model)))
                {
                    AddUsedModel(parameter.TypeClassifier.Model, ref usedModels);
                }
            }

            foreach (IInterface iface in _interfaces)
            {
                foreach (IInterface superInterface in iface.SuperInterfaces.Where(si => si.Model != model))
                {
                    AddUsedModel(superInterface.Model, ref usedModels);
                }

                foreach (IParameter parameter in iface.Operations.SelectMany(operation => operation.Parameters.
                                                                             Where(parameter => parameter.TypeClassifier.Model != model)))
                {
                    AddUsedModel(parameter.TypeClassifier.Model, ref usedModels);
                }
            }

            // Association ends from all of this package's associations are flattened; each end
            // contributes its own type and then the types of its qualifiers.
            foreach (IAssociationEnd end in _associations.SelectMany(association => association.AssociationEnds))
            {
                if (end.TypeClassifier.Model != model)
                {
                    AddUsedModel(end.TypeClassifier.Model, ref usedModels);
                }

                foreach (IQualifier qualifier in end.Qualifiers.Where(qualifier => qualifier.TypeClassifier.Model != model))
                {
                    AddUsedModel(qualifier.TypeClassifier.Model, ref usedModels);
                }
            }

            // An instance counts through the model of its classifier.
            foreach (IInstanceSpecification instance in from instance in _instanceSpecifications
                                                        where instance.Classifier.Model != model
                                                        select instance)
            {
                AddUsedModel(instance.Classifier.Model, ref usedModels);
            }

            foreach (Package package in _packages)
            {
                package.CollectActuallyUsedModels(model, ref usedModels);
            }
        }

        #endregion

        #region Package methods

        /// <summary>
        /// Sets owner and visibility on the new package, then adds it to this package's list and to
        /// the model with two commands, both run between BeginUndoGroup and EndUndoGroup. If the
        /// argument is not a concrete Package, the cast throws after the group has opened, and the
        /// finally block still closes it.
        /// </summary>
        private IPackage AppendPackage(IPackage iPackage, VisibilityKind visibility = VisibilityKind.Public)
        {
            BeginUndoGroup();
            try
            {
                Package package = (Package)iPackage;
                package.Owner = this;
                package.Visibility = visibility;

                // The index -1 is the same value the public Add* methods take as their default.
                ExecuteCommand(new AddPackageCommand(this, iPackage, -1));
                ExecuteCommand(new AddToModelCommand(package));

                return package;
            }
            finally
            {
                EndUndoGroup();
            }
        }

        /// <summary>
        /// Changes the list directly through AddElement, without an undo group and without setting
        /// Owner; every Append* helper passes -1 as the index through its add command.
        /// </summary>
        public void AddPackage(IPackage package, int index = -1)
        {
            _packages.AddElement(package, index);
        }

        /// <summary>
        /// Like AddPackage, works on the list directly and leaves the package's Owner untouched.
        /// </summary>
        public int RemovePackage(IPackage package)
        {
            return _packages.RemoveElement(package);
        }

        /// <summary>
        /// Virtual, so a derived package type can change what gets created; a fresh Guid is
        /// generated, while the overload below takes the identifier from the caller.
        /// </summary>
        public virtual IPackage CreatePackage(string name, VisibilityKind visibility)
        {
            return AppendPackage(new Package(this.Model, Guid.NewGuid(), name, ElementKind.Package), visibility);
        }

        public virtual IPackage CreatePackage(Guid id, string name, VisibilityKind visibility)
        {
            return AppendPackage(new Package(this.Model, id, name, ElementKind.Package), visibility);
        }

        #endregion

        #region IInterface methods

        /// <summary>
        /// Interface counterpart of AppendPackage, with the same steps in the same order.
        /// </summary>
        private IInterface AppendInterface(IInterface iInterface, VisibilityKind visibility = VisibilityKind.Public)
        {
            BeginUndoGroup();
            try
            {
                Interface iface = (Interface)iInterface;
                iface.Owner = this;
                iface.Visibility = visibility;

                ExecuteCommand(new AddInterfaceCommand(this, iInterface, -1));
                ExecuteCommand(new AddToModelCommand(iface));

                return iface;
            }
            finally
            {
                EndUndoGroup();
            }
        }

        public IInterface CreateInterface(string name, VisibilityKind visibility)
        {
            return AppendInterface(new Interface(this.Model, Guid.NewGuid(), name), visibility);
        }

        public IInterface CreateInterface(Guid id, string name, VisibilityKind visibility)
        {
            return AppendInterface(new Interface(this.Model, id, name), visibility);
        }

        #endregion

        #region Enumeration methods

        /// <summary>
        /// Enumeration counterpart of AppendPackage, with the same steps in the same order.
        /// </summary>
        private IEnumeration AppendEnumeration(IEnumeration iEnumeration, VisibilityKind visibility = VisibilityKind.Public)
        {
            BeginUndoGroup();
            try
            {
                Enumeration enumeration = (Enumeration)iEnumeration;
                enumeration.Owner = this;
                enumeration.Visibility = visibility;

                ExecuteCommand(new AddEnumerationCommand(this, iEnumeration, -1));
                ExecuteCommand(new AddToModelCommand(enumeration));

                return enumeration;
            }
            finally
            {
                EndUndoGroup();
            }
        }

        public void AddEnumeration(IEnumeration iEnumeration, int index = -1)
        {
            _enumerations.AddElement(iEnumeration, index);
        }

        public int RemoveEnumeration(IEnumeration iEnumeration)
        {
            return _enumerations.RemoveElement(iEnumeration);
        }

        public IEnumeration CreateEnumeration(string name, VisibilityKind visibility)
        {
            return AppendEnumeration(new Enumeration(this.Model, Guid.NewGuid(), name), visibility);
        }

        public IEnumeration CreateEnumeration(Guid id, string name, VisibilityKind visibility)
        {
            return AppendEnumeration(new Enumeration(this.Model, id, name), visibility);
        }

        #endregion

        #region InstanceSpecification methods

        /// <summary>
        /// Unlike the other Append* helpers, sets the classifier instead of a visibility; the
        /// assignment happens inside the undo group, before the add commands run.
        /// </summary>
        private IInstanceSpecification AppendInstanceSpecification(IInstanceSpecification iInstance, IClassifier classifier)
        {
            BeginUndoGroup();
            try
            {
                InstanceSpecification instance = (InstanceSpecification)iInstance;
                instance.Owner = this;
                instance.Classifier = classifier;

                ExecuteCommand(new AddInstanceCommand(this, iInstance, -1));
                ExecuteCommand(new AddToModelCommand(instance));

                return instance;
            }
            finally
            {
                EndUndoGroup();
            }
        }

        /// <summary>
        /// Создаёт экземпляр заданного классификатора
        /// </summary>
        /// <param name="classifier">классификатор, для которого создаётся экземпляр</param>
        /// <returns>созданный экземпляр</returns>
        public IInstanceSpecification CreateInstance(IClassifier classifier)
        {
            // The null check runs before BeginUndoGroup, so a rejected call opens no group and
            // changes nothing.
            if (classifier == null)
            {
                throw new InvalidArgument("classifier");
            }

            // The instance is constructed with null as its third argument; its classifier is
            // supplied afterwards by AppendInstanceSpecification.
            return AppendInstanceSpecification(new InstanceSpecification(this.Model, Guid.NewGuid(), null), classifier);
        }

        public IInstanceSpecification CreateInstance(Guid id, IClassifier classifier)
        {
            if (classifier == null)
            {
                throw new InvalidArgument("classifier");
            }

            return AppendInstanceSpecification(new InstanceSpecification(this.Model, id, null), classifier);
        }

        #endregion

        /// <summary>
        /// Removes a direct subpackage inside one undo group: a command takes it out of this
        /// package's list, a second command removes it from the model, and Clear then deletes
        /// everything it contains. Clear opens its own undo group nested inside this one and calls
        /// DeletePackage on the removed package's own subpackages, so the whole subtree is emptied.
        /// </summary>
        public void DeletePackage(IPackage iPackage)
        {
            if (iPackage == null)
            {
                throw new InvalidArgument("package");
            }
            // Only direct children pass this check; a package deeper in the subtree throws
            // InvalidOperation and has to be deleted through its own owner.
            if (!_packages.Contains(iPackage))
            {
                throw new InvalidOperation(ErrorStrings.PackageNotExists);
            }
            BeginUndoGroup();
            try
            {
                ExecuteCommand(new RemovePackageCommand(this, iPackage));

                Package package = (Package)iPackage;
                ExecuteCommand(new RemoveFromModelCommand(package));

                package.Clear();
            }
            finally
            {
                EndUndoGroup();
            }
        }

        /// <summary>
        /// Delegates to the owning package, so Owner must be a Package that lists this one
        /// directly; without a Package owner the call fails at the cast or the method call.
        /// </summary>
        public override void Delete()
        {
            ((Package)Owner).DeletePackage(this);
        }

        #region Class methods

        /// <summary>
        /// Class counterpart of AppendPackage; it returns the argument itself, which is the same
        /// object as the cast result.
        /// </summary>
        private IClass AppendClass(IClass iClass, VisibilityKind visibility = VisibilityKind.Public)
        {
            BeginUndoGroup();
            try
            {
                Class cls = (Class)iClass;
                cls.Owner = this;
                cls.Visibility = visibility;

                ExecuteCommand(new AddClassCommand(this, iClass, -1));
                ExecuteCommand(new AddToModelCommand(cls));

                return iClass;
            }
            finally
            {
                EndUndoGroup();
            }
        }

        public IClass CreateClass(string name, VisibilityKind visibility)
        {
            return AppendClass(new Class(this.Model, Guid.NewGuid(), name), visibility);
        }

        public IClass CreateClass(Guid id, string name, VisibilityKind visibility)
        {
            return AppendClass(new Class(this.Model, id, name), visibility);
        }

        public void AddClass(IClass iClass, int index = -1)
        {
            _classes.AddElement(iClass, index);
        }

        public int RemoveClass(IClass iClass)
        {
            return _classes.RemoveElement(iClass);
        }

        #endregion

        /// <summary>
        /// Replaces references to a removed type within this subtree, handling subpackages first
        /// and then this package's association ends, qualifiers, class attributes, stereotype
        /// attributes and operation parameters. The comparisons are between interface references,
        /// so only the exact classifier object matches.
        /// </summary>
        protected void RemoveTypeClassifier(ITypeClassifier classifier)
        {
            foreach (Package package in _packages)
            {
                package.RemoveTypeClassifier(classifier);
            }

            foreach (IAssociationEnd associationEnd in _associations.SelectMany(association => association.AssociationEnds).
                                                                        Where(associationEnd => associationEnd.TypeClassifier == classifier))
            {
                // Each matching reference is retyped to the Unknown entry of
                // GlobalData.PrimitiveDataTypes instead of being set to null.
                associationEnd.TypeClassifier = GlobalData.PrimitiveDataTypes[ClassifierType.Unknown];
            }

            foreach (IQualifier qualifier in _associations.SelectMany(association => association.AssociationEnds).
                                                           SelectMany(associationEnd => associationEnd.Qualifiers).
                                                           Where(qualifier => qualifier.TypeClassifier == classifier))
            {
                qualifier.TypeClassifier = GlobalData.PrimitiveDataTypes[ClassifierType.Unknown];
            }

            foreach (IClassAttribute attribute in _classes.SelectMany(cls => cls.Attributes).
                                                           Where(attribute => attribute.TypeClassifier == classifier))
            {
                attribute.TypeClassifier = GlobalData.PrimitiveDataTypes[ClassifierType.Unknown];
            }

            foreach (IStereotypeAttribute attribute in _stereotypes.SelectMany(stereotype => stereotype.Attributes).
                                                                    Where(attribute => attribute.TypeClassifier == classifier))
            {
                attribute.TypeClassifier = GlobalData.PrimitiveDataTypes[ClassifierType.Unknown];
            }


            // Operations of classes and interfaces are merged with Union and Distinct before their
            // parameters are read, so an operation object reachable both ways has its
            // AllParameters visited once.
            foreach (IParameter parameter in _classes.SelectMany(cls => cls.Operations).
                                          Union(_interfaces.SelectMany(iface => iface.Operations)).Distinct().
                                          SelectMany(operation => operation.AllParameters).
                                          Where(parameter => parameter.TypeClassifier == classifier))
            {
                parameter.TypeClassifier = GlobalData.PrimitiveDataTypes[ClassifierType.Unknown];
            }
        }

        /// <summary>
        /// Deletes instances whose classifier is exactly the given object, in subpackages first and
        /// then here; instances of subtypes are left alone because no IsKindOf test is applied.
        /// </summary>
        protected void RemoveClassifierInstances(IClassifier classifier)
        {
            foreach (Package package in _packages)
            {
                package.RemoveClassifierInstances(classifier);
            }

            // ToList takes a snapshot, so the loop does not enumerate _instanceSpecifications
            // while DeleteInstance acts on this package.
            foreach (IInstanceSpecification instance in _instanceSpecifications.Where(item => item.Classifier == classifier).ToList())
            {
                DeleteInstance(instance);
            }
        }

        #region IClass methods

        /// <summary>
        /// Inside one undo group: remove the class from this package, clear its association and
        /// superclass, detach its subclasses, remove it from the model, and then have the model
        /// clear type references and instances for it. The null and membership checks come before
        /// the group, so a rejected call changes nothing.
        /// </summary>
        public void DeleteClass(IClass iClass)
        {
            if (iClass == null)
            {
                throw new InvalidArgument("cls");
            }
            if (!_classes.Contains(iClass))
            {
                throw new InvalidOperation(ErrorStrings.ClassNotExists);
            }
            BeginUndoGroup();
            try
            {
                ExecuteCommand(new RemoveClassCommand(this, iClass));

                // Both links are cleared while the class is still in the model, before
                // RemoveFromModelCommand runs.
                iClass.Association = null;
                iClass.SuperClass = null;

                Class cls = (Class)iClass;
                // The loop rereads SubClasses[0] each pass, so it ends only because clearing a
                // subclass's SuperClass takes that subclass out of this list; the former
                // subclasses are left without a superclass.
                while (cls.SubClasses.Count > 0)
                {
                    cls.SubClasses[0].SuperClass = null;
                }
                // Model-level cleanup runs after the class has left the model; the cast requires
                // Model to be the concrete Model class.
                ExecuteCommand(new RemoveFromModelCommand(cls));
                ((Model)this.Model).RemoveAllTypeClassifier(iClass);
                ((Model)this.Model).RemoveAllClassifierInstances(iClass);
            }
            finally
            {
                EndUndoGroup();
            }
        }

        #endregion

        /// <summary>
        /// Empties the package inside one undo group by deleting element 0 of each collection until
        /// Count reaches zero; the loops end only because each Delete* call takes that element out
        /// of its collection. Subpackages go first and are cleared recursively, instances go last.
        /// Deleting classes, enumerations and stereotypes already triggers instance removal, so the
        /// final loop handles what remains.
        /// </summary>
        public void Clear()
        {
            BeginUndoGroup();
            try
            {
                while (_packages.Count > 0)
                {
                    DeletePackage(_packages[0]);
                }
                while (_classes.Count > 0)
                {
                    DeleteClass(_classes[0]);
                }
                while (_associations.Count > 0)
                {
                    DeleteAssociation(_associations[0]);
                }
                while (_interfaces.Count > 0)
                {
                    DeleteInterface(_interfaces[0]);
                }
                while (_enumerations.Count > 0)
                {
                    DeleteEnumeration(_enumerations[0]);
                }
                while (_stereotypes.Count > 0)
                {
                    DeleteStereotype(_stereotypes[0]);
                }
                while (_instanceSpecifications.Count > 0)
                {
                    DeleteInstance(_instanceSpecifications[0]);
                }
            }
            finally
            {
                EndUndoGroup();
            }
        }

        #region IIAssociation methods

        /// <summary>
        /// Association counterpart of AppendPackage, except that the model command runs before the
        /// package command, reversing the order used by the other Append* helpers.
        /// </summary>
        private IAssociation AppendAssociation(IAssociation iAssociation, VisibilityKind visibility = VisibilityKind.Public)
        {
            BeginUndoGroup();
            try
            {
                Association association = (Association)iAssociation;
                association.Owner = this;
                association.Visibility = visibility;

                ExecuteCommand(new AddToModelCommand(association));
                ExecuteCommand(new AddAssociationCommand(this, iAssociation, -1));

                return iAssociation;
            }
            finally
            {
                EndUndoGroup();
            }
        }

        public void AddAssociation(IAssociation iAssociation, int index = -1)
        {
            _associations.AddElement(iAssociation, index);
        }

        public int RemoveAssociation(IAssociation iAssociation)
        {
            return _associations.RemoveElement(iAssociation);
        }

        public IAssociation CreateAssociation(string name, VisibilityKind visibility)
        {
            return AppendAssociation(new Association(this.Model, Guid.NewGuid(), name), visibility);
        }

        public IAssociation CreateAssociation(Guid id, string name, VisibilityKind visibility)
        {
            return AppendAssociation(new Association(this.Model, id, name), visibility);
        }

        /// <summary>
        /// After its checks, one undo group removes the association from this package, clears its
        /// class and super-association, drops its ends when it is binary, detaches sub-associations
        /// and removes it from the model. Unlike DeleteClass, it calls none of the model's
        /// RemoveAll* methods.
        /// </summary>
        public void DeleteAssociation(IAssociation iAssociation)
        {
            if (iAssociation == null)
            {
                throw new InvalidArgument("association");
            }
            if (!_associations.Contains(iAssociation))
            {
                throw new InvalidOperation(ErrorStrings.AssociationNotExists);
            }

            BeginUndoGroup();
            try
            {
                ExecuteCommand(new RemoveAssociationCommand(this, iAssociation));

                iAssociation.Class = null;
                iAssociation.SuperAssociation = null;

                Association association = (Association)iAssociation;
                // Ends are removed only for binary associations; other associations keep their
                // ends.
                if (association.IsBinary)
                {
                    association.RemoveAssociationEnds();
                }

                // Same drain pattern as in DeleteClass: clearing SuperAssociation on element 0 has
                // to shrink SubAssociations for the loop to finish.
                while (iAssociation.SubAssociations.Count > 0)
                {
                    iAssociation.SubAssociations[0].SuperAssociation = null;
                }

                ExecuteCommand(new RemoveFromModelCommand(association));
            }
            finally
            {
                EndUndoGroup();
            }
        }

        #endregion

        #region IInterface methods

        /// <summary>
        /// Removes the interface from this package, takes it out of each sub-classifier's
        /// SuperClassifiers, removes it from the model and has the model clear type references to
        /// it; unlike DeleteClass and DeleteStereotype, it runs no instance cleanup.
        /// </summary>
        public void DeleteInterface(IInterface iInterface)
        {
            if (iInterface == null)
            {
                throw new InvalidArgument("intf");
            }
            if (!_interfaces.Contains(iInterface))
            {
                throw new InvalidOperation(ErrorStrings.InterfaceNotExists);
            }
            BeginUndoGroup();
            try
            {
                ExecuteCommand(new RemoveInterfaceCommand(this, iInterface));

                Interface iface = (Interface)iInterface;
                // The foreach casts each sub-classifier to Classifier, so every entry in
                // SubClassifiers has to be one.
                foreach (Classifier subClassifier in iface.SubClassifiers)
                {
                    subClassifier.SuperClassifiers.Remove(iInterface);
                }
                ExecuteCommand(new RemoveFromModelCommand(iface));
                ((Model)this.Model).RemoveAllTypeClassifier(iInterface);
            }
            finally
            {
                EndUndoGroup();
            }
        }

        #endregion

        #region Enumeration methods

        /// <summary>
        /// Before the enumeration leaves the model, each of its items goes through DeleteInstance,
        /// so RemoveAllInstanceValues runs once per item; afterwards, type references to the
        /// enumeration are cleared across the model.
        /// </summary>
        public void DeleteEnumeration(IEnumeration iEnumeration)
        {
            if (iEnumeration == null)
            {
                throw new InvalidArgument("enumeration");
            }
            if (!_enumerations.Contains(iEnumeration))
            {
                throw new InvalidOperation(ErrorStrings.EnumerationNotExists);
            }
            BeginUndoGroup();
            try
            {
                ExecuteCommand(new RemoveEnumerationCommand(this, iEnumeration));

                foreach (IEnumerationItem instance in iEnumeration.Items)
                {
                    DeleteInstance(instance);
                }

                Enumeration enumeration = (Enumeration)iEnumeration;
                ExecuteCommand(new RemoveFromModelCommand(enumeration));
                ((Model)this.Model).RemoveAllTypeClassifier(iEnumeration);
            }
            finally
            {
                EndUndoGroup();
            }
        }

        #endregion

        #region InstanceSpecification methods

        /// <summary>
        /// Clears references to a deleted instance in this subtree: slot values pointing at it are
        /// deleted and property defaults pointing at it are set to null, with subpackages handled
        /// first.
        /// </summary>
        protected void RemoveInstanceValues(IInstanceSpecification instanceSpecification)
        {
            foreach (Package package in _packages)
            {
                package.RemoveInstanceValues(instanceSpecification);
            }

            // Every slot with a property is examined, since a property typed by a supertype can
            // hold the instance. The snapshot is needed because slot.Delete changes the slot
            // collections.
            foreach (ISlot slot in (from item in _instanceSpecifications
                                    from slot in item.Slots
                                    where slot.Property != null
                                    select slot).ToList())
            {
                if (slot.ValueSpecification is IInstanceValue value && value.Instance == instanceSpecification)
                {
                    slot.Delete();
                }
            }

            // Class attributes, association ends, stereotype attributes and qualifiers are joined
            // with Union, which also drops repeated property objects, so each property is tested
            // once.
            foreach (IProperty property in _classes.SelectMany<IClass, IProperty>(cls => cls.Attributes).
                                           Union(_associations.SelectMany<IAssociation, IProperty>(association => association.AssociationEnds)).
                                           Union(_stereotypes.SelectMany<IStereotype, IProperty>(stereotype => stereotype.Attributes)).
                                           Union(_associations.SelectMany(association => association.AssociationEnds).
                                                               SelectMany<IAssociationEnd, IProperty>(end => end.Qualifiers)))
            {
                // Only a default that is an IInstanceValue for this exact instance is cleared;
                // other defaults are kept.
                if (property.DefaultValue is IInstanceValue value && value.Instance == instanceSpecification)
                {
                    property.DefaultValue = null;
                }
            }
        }

        /// <summary>
        /// Removes the instance from this package and from the model, then has the model clear
        /// values that point at it. Unlike the other Delete* methods, no null or membership check
        /// runs before the group opens, so the commands receive the argument as given.
        /// </summary>
        public void DeleteInstance(IInstanceSpecification instanceSpecification)
        {
            BeginUndoGroup();
            try
            {
                // The instance leaves this package before it leaves the model, the same order as
                // the other Delete* methods.
                ExecuteCommand(new RemoveInstanceCommand(this, instanceSpecification));

                InstanceSpecification instance = (InstanceSpecification)instanceSpecification;
                ExecuteCommand(new RemoveFromModelCommand(instance));
                ((Model)this.Model).RemoveAllInstanceValues(instanceSpecification);
            }
            finally
            {
                EndUndoGroup();
            }
        }

        #endregion

        #region Stereotype methods

        /// <summary>
        /// Stereotype counterpart of AppendPackage, with the same steps in the same order.
        /// </summary>
        private IStereotype AppendStereotype(IStereotype iStereotype, VisibilityKind visibility = VisibilityKind.Public)
        {
            BeginUndoGroup();
            try
            {
                Stereotype stereotype = (Stereotype)iStereotype;
                stereotype.Owner = this;
                stereotype.Visibility = visibility;

                ExecuteCommand(new AddStereotypeCommand(this, iStereotype, -1));
                ExecuteCommand(new AddToModelCommand(stereotype));

                return stereotype;
            }
            finally
            {
                EndUndoGroup();
            }
        }

        public IStereotype CreateStereotype(Guid id, string name, VisibilityKind visibility)
        {
            return AppendStereotype(new Stereotype(this.Model, id, name), visibility);
        }

        public IStereotype CreateStereotype(string name, VisibilityKind visibility)
        {
            return AppendStereotype(new Stereotype(this.Model, Guid.NewGuid(), name), visibility);
        }

        public void AddStereotype(IStereotype iStereotype, int index = -1)
        {
            _stereotypes.AddElement(iStereotype, index);
        }

        public int RemoveStereotype(IStereotype iStereotype)
        {
            return _stereotypes.RemoveElement(iStereotype);
        }

        /// <summary>
        /// After removing the stereotype from this package, clears its super-stereotype, detaches
        /// each sub-stereotype, removes it from the model and has the model remove instances
        /// classified by it; unlike DeleteClass, it clears no type references.
        /// </summary>
        public void DeleteStereotype(IStereotype iStereotype)
        {
            if (iStereotype == null)
            {
                throw new InvalidArgument("stereotype");
            }
            if (!_stereotypes.Contains(iStereotype))
            {
                throw new InvalidOperation(ErrorStrings.StereotypeNotExists);
            }

            BeginUndoGroup();
            try
            {
                ExecuteCommand(new RemoveStereotypeCommand(this, iStereotype));

                iStereotype.SuperStereotype = null;
                // Same drain pattern: each assignment has to remove element 0 from SubStereotypes
                // for the loop to finish.
                while (iStereotype.SubStereotypes.Count > 0)
                {
                    iStereotype.SubStereotypes[0].SuperStereotype = null;
                }
                Stereotype stereotype = (Stereotype)iStereotype;
                ExecuteCommand(new RemoveFromModelCommand(stereotype));
                ((Model)this.Model).RemoveAllClassifierInstances(iStereotype);
            }
            finally
            {
                EndUndoGroup();
            }
        }

        #endregion

        #region IClass methods

        /// <summary>
        /// Searches by name in this package first, then depth first through subpackages, returning
        /// the first match or null. Example: if both this package and its first subpackage hold a
        /// class named X, this package's X is returned; if only the second subpackage holds it, the
        /// first subpackage's whole subtree is searched first.
        /// </summary>
        public IClass GetClass(string name)
        {
            IClass result = _classes[name];
            if (result != null)
            {
                return result;
            }

            // The recursive call goes through IPackage, so no cast to Package is needed here.
            foreach (IPackage package in _packages)
            {
                result = package.GetClass(name);
                if (result != null)
                {
                    break;
                }
            }

            return result;
        }

        #endregion

        #region IInterface methods

        public void AddInterface(IInterface iInterface, int index = -1)
        {
            _interfaces.AddElement(iInterface, index);
        }

        public int RemoveInterface(IInterface iInterface)
        {
            return _interfaces.RemoveElement(iInterface);
        }

        #endregion

        /// <summary>
        /// Adds to the caller's collection each association end in this subtree whose type is
        /// exactly the given class, without checking for repeats.
        /// </summary>
        public void GetClassAssociationEnds(IClass cls, ref ElementCollection<IAssociationEnd> collection)
        {
            foreach (IAssociation association in _associations)
            {
                foreach (IAssociationEnd end in association.AssociationEnds.Where(end => end.TypeClassifier == cls))
                {
                    collection.Add(end);
                }
            }
            // OfType skips any child that is not a Package instead of throwing, unlike the casting
            // loops elsewhere in this class.
            foreach (Package package in this._packages.OfType<Package>())
            {
                package.GetClassAssociationEnds(cls, ref collection);
            }
        }

        #region InstanceSpecification methods

        public void AddInstanceSpecification(IInstanceSpecification instance, int index = -1)
        {
            _instanceSpecifications.AddElement(instance, index);
        }

        public int RemoveInstanceSpecification(IInstanceSpecification instance)
        {
            return _instanceSpecifications.RemoveElement(instance);
        }

        /// <summary>
        /// Возвращает перечень экземпляров, являющихся экземплярами указанного классификатора, 
        /// без учёта экземпляров подтипов
        /// </summary>
        /// <param name="classifier">классификатор, для которого производится поиск экземпляров</param>
        /// <returns>перечень экземпляров указанного классификатора</returns>
        public virtual IElementCollection<IInstanceSpecification> GetInstances(IClassifier classifier)
        {
            // CollectInstances matches with IsKindOf; this second pass keeps only instances whose
            // classifier is the given object itself. Only this package's subtree is searched.
            ElementCollection<IInstanceSpecification> instanceSpecifications = new ElementCollection<IInstanceSpecification>(null, true);
            CollectInstances(classifier, ref instanceSpecifications);

            ElementCollection<IInstanceSpecification> directInstances = new ElementCollection<IInstanceSpecification>(null, true);
            foreach (IInstanceSpecification instance in instanceSpecifications.Where(item => item.Classifier == classifier))
            {
                directInstances.Add(instance);
            }

            return directInstances;
        }

        /// <summary>
        /// Возвращает перечень экземпляров, являющихся экземплярами указанного классификатора и его подтипов
        /// </summary>
        /// <param name="classifier">классификатор, для которого производится поиск экземпляров</param>
        /// <returns>перечень экземпляров указанного классификатора</returns>
        public virtual IElementCollection<IInstanceSpecification> GetAllInstances(IClassifier classifier)
        {
            // Collects matches for the classifier and then for each of its direct SubClassifiers
            // into the same collection; CollectInstances skips instances already present, so an
            // instance matched in several passes appears once. The cast requires the argument to
            // be a concrete Classifier.
            ElementCollection<IInstanceSpecification> instanceSpecifications = new ElementCollection<IInstanceSpecification>(null, true);
            CollectInstances(classifier, ref instanceSpecifications);

            foreach (IClassifier subClassifier in ((Classifier)classifier).SubClassifiers)
            {
                CollectInstances(subClassifier, ref instanceSpecifications);
            }

            return instanceSpecifications;
        }

        #endregion
    }
}
