/*
 * Builds and holds a set of runtime models from a UML model manager. Each UML model, package,
 * interface, class, enumeration and association is first looked up by id in
 * RunTimeModelManagerFactory, and a new runtime element is constructed only when that lookup
 * returns null. The public constructors pass an IModelManager to CreateModel. CreateModel ensures
 * every model, runs Prepare on the newly created ones and only afterwards PostPrepare on them,
 * then merges the results into the Models and AllClasses lists. Every lookup method, including the
 * indexers, reads the factory rather than those two lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Common.VerInfo;

namespace Welletec.Polynom.Engine.Runtimemodel.Classes
{
    public class RunTimeModelManager : IRunTimeModelManager
    {
        /// <summary> Список моделей </summary>
        private readonly List<IRunTimeModel> _allModels = new List<IRunTimeModel>();
        /// <summary> Список классов </summary>
        private readonly List<IRunTimeClass> _allClasses = new List<IRunTimeClass>();
        /// <summary> Конструктор. </summary>
        private RunTimeModelManager()
        {
            // WrappersPath defaults to the directory part of the path that GetExecutingPath
            // reports for the assembly containing this class; the public setter can replace it
            // later.
            WrappersPath = Path.GetDirectoryName(typeof(RunTimeModelManager).Assembly.GetExecutingPath());
        }
        /// <summary> Создает элемент с исходными данными, выделенными из UML. </summary>
        /// <param name="modelSource"></param>
        public RunTimeModelManager(IModelSource modelSource)
            : this()
        {
            // This path chains to the private constructor, so WrappersPath is set before any model
            // is built; Deployers is taken from the source only after CreateModel completes.
            var umlModelManager = ModelManagerFactory.Create(modelSource, true);
            Hash = umlModelManager.HashGuid;
            umlModelManager.Expand(true);
            CreateModel(umlModelManager);
            Deployers = modelSource.GetDeployers();
        }
        /// <summary> Создает элемент с исходными данными, выделенными из UML. </summary>
        /// <param name="umlModelManager"></param>
        public RunTimeModelManager(IModelManager umlModelManager)
        {
            // This overload does not chain to the private constructor, so WrappersPath starts null
            // and Deployers stays null; the manager is also expanded with false instead of true.
            Hash = umlModelManager.HashGuid;
            umlModelManager.Expand(false);
            CreateModel(umlModelManager);
        }
        public Guid Hash { get; }
        /// <summary> Модели </summary>
        public IList<IRunTimeModel> Models => _allModels;
        public IList<object> Deployers { get; }
        /// <summary> Классы </summary>
        public IList<IRunTimeClass> AllClasses => _allClasses;
        public string WrappersPath { get; set; }
        /// <summary>
        /// Both indexers are reachable only through IRunTimeModelManager and query the factory by
        /// id or by name; they do not search the Models list.
        /// </summary>
        IRunTimeModel IRunTimeModelManager.this[Guid id] => RunTimeModelManagerFactory.GetRunTimeModel(id);
        IRunTimeModel IRunTimeModelManager.this[string name] => RunTimeModelManagerFactory.GetRunTimeModel(name);
        public IRunTimeAssociationClassInfo EnsureAssociationClassInfos(IRunTimeAssociationEnd owner)
        {
            // Returns the info already held by the factory under the owner's id; otherwise a new
            // one is built from the owner and its Create runs against this manager before it is
            // returned.
            var info = RunTimeModelManagerFactory.GetRunTimeAssociationClassInfo(owner.Id);
            if (info != null)
                return info;
            var newInfo = new RunTimeAssociationClassInfo(owner);
            newInfo.Create(this);
            return newInfo;
        }
        internal bool EnsureModel(IModel umlModel, out IRunTimeModel model)
        {
            // Returns true only when a new model was built; false means the factory already held a
            // model for this id and the out parameter carries that instance. CreateModel uses the
            // flag to decide which models get prepared.
            var id = umlModel.Id;
            model = RunTimeModelManagerFactory.GetRunTimeModel(id);
            if (model != null)
                return false;
            // The model is constructed with a null parent, and then Create receives both this
            // manager and the UML model.
            var newModel = new RunTimeModel(null, umlModel);
            newModel.Create(this, umlModel);
            model = newModel;
            return true;
        }
        internal IRunTimePackage EnsurePackage(IRunTimePackage parentPackage, IPackage umlPackage)
        {
            // EnsurePackage, EnsureInterface and EnsureAssociation share one pattern: a factory
            // lookup by the UML element's id, and on a miss a new element under the given parent
            // whose Create is called with this manager.
            var package = RunTimeModelManagerFactory.GetRunTimePackage(umlPackage.Id);
            if (package != null)
                return package;
            var newPackage = new RunTimePackage(parentPackage, umlPackage);
            newPackage.Create(this, umlPackage);
            return newPackage;
        }
        internal IRunTimeInterface EnsureInterface(IRunTimePackage parentPackage, IInterface umlInterface)
        {
            var runtimeInterface = RunTimeModelManagerFactory.GetRunTimeInterface(umlInterface.Id);
            if (runtimeInterface != null)
                return runtimeInterface;
            var newInterface = new RunTimeInterface(parentPackage, umlInterface);
            newInterface.Create(this, umlInterface);
            return newInterface;
        }
        internal IRunTimeClass EnsureClass(IRunTimePackage parentPackage, IClass umlClass)
        {
            // The factory result is cast to the concrete RunTimeClass, so any other IRunTimeClass
            // implementation stored under this id would raise InvalidCastException here.
            var runtimeClass = (RunTimeClass)RunTimeModelManagerFactory.GetRunTimeClass(umlClass.Id);
            if (runtimeClass == null)
            {
                runtimeClass = new RunTimeClass(parentPackage, umlClass);
                runtimeClass.Create(this, umlClass);
            }
            return runtimeClass;
        }
        internal IRunTimeEnumeration EnsureEnumeration(IRunTimePackage parentPackage, IEnumeration umlEnumeration)
        {
            // The same cast rule as in EnsureClass applies here, to the concrete
            // RunTimeEnumeration.
            var runtimeEnumeration = (RunTimeEnumeration)RunTimeModelManagerFactory.GetRunTimeEnumeration(umlEnumeration.Id);
            if (runtimeEnumeration == null)
            {
                runtimeEnumeration = new RunTimeEnumeration(parentPackage, umlEnumeration);
                runtimeEnumeration.Create(this, umlEnumeration);
            }
            return runtimeEnumeration;
        }
        internal IRunTimeAssociation EnsureAssociation(IRunTimePackage parentPackage, IRunTimeAssociation parentAssociation, RunTimeAssociationType type, IAssociation umlAssociation)
        {
            var runtimeAssociation = RunTimeModelManagerFactory.GetRunTimeAssociation(umlAssociation.Id);
            if (runtimeAssociation != null)
                return runtimeAssociation;
            // The association type and parent association go only to the constructor; Create
            // receives just this manager and the UML association.
            var newAssociation = new RunTimeAssociation(parentPackage, parentAssociation, type, umlAssociation);
            newAssociation.Create(this, umlAssociation);
            return newAssociation;
        }

        private void CreateModel(IModelManager modelManager)
        {
            // models holds only the newly created models, keyed by their UML source, while
            // resultList keeps every model in input order. For example, with A new and B already
            // registered, resultList is [A, B] and only A is prepared.
            Dictionary<IModel, RunTimeModel> models = new Dictionary<IModel, RunTimeModel>();
            List<RunTimeModel> resultList = new List<RunTimeModel>();
            var currentModels = modelManager.Models;
            foreach (var umlModel in currentModels)
            {
                if (EnsureModel(umlModel, out var m))
                {
                    var runTimeModel = (RunTimeModel)m;
                    resultList.Add(runTimeModel);
                    models.Add(umlModel, runTimeModel);
                }
                else
                {
                    if (m == null)
                        throw new ArgumentException(nameof(umlModel));
                    // A model that already existed is collected for the lists but is not passed to
                    // Prepare or PostPrepare again.
                    resultList.Add((RunTimeModel)m);
                }
            }
            // Prepare runs on every new model before any PostPrepare starts, so when PostPrepare
            // runs for a model, all new models in this batch have already been prepared.
            foreach (var pair in models)
            {
                var (umlModel, runTimeModel) = pair;
                runTimeModel.Prepare(this, umlModel);
            }
            foreach (var pair in models)
            {
                var (umlModel, runTimeModel) = pair;
                runTimeModel.PostPrepare(this, umlModel);
            }

            // Merging uses List.Contains, a linear Equals-based check, so a model or class already
            // in the lists is not added twice; the cost grows with list size.
            foreach (var result in resultList)
            {
                if (!_allModels.Contains(result))
                    _allModels.Add(result);
                // The classes of every collected model, including models that already existed, are
                // merged into the manager-wide class list.
                foreach (var runTimeClass in result.AllClasses)
                {
                    if (!_allClasses.Contains(runTimeClass))
                        _allClasses.Add(runTimeClass);
                }
            }
        }
        internal IRunTimePackage GetPackage(Guid id)
        {
            // The Get helpers turn a failed Try lookup into an ArgumentException whose message is
            // the text "id"; callers that can tolerate a missing element should use the Try
            // methods.
            if (TryGetPackage(id, out var package))
                return package;
            throw new ArgumentException(nameof(id));
        }
        internal IRunTimeClassifier GetClassifier(Guid id)
        {
            if (TryGetClassifier(id, out var classifier))
                return classifier;
            throw new ArgumentException(nameof(id));
        }
        internal IRunTimeClass GetClass(Guid id)
        {
            if (TryGetClass(id, out var _class))
                return _class;
            throw new ArgumentException(nameof(id));
        }
        internal IRunTimeInterface GetInterface(Guid id)
        {
            if (TryGetInterface(id, out var _interface))
                return _interface;
            throw new ArgumentException(nameof(id));
        }
        internal IRunTimeAssociation GetAssociation(Guid id)
        {
            if (TryGetAssociation(id, out var _association))
                return _association;
            throw new ArgumentException(nameof(id));
        }
        internal IRunTimeAssociationClassInfo GetAssociationClassInfo(Guid id)
        {
            if (TryGetAssociationClassInfo(id, out var info))
                return info;
            throw new ArgumentException(nameof(id));
        }
        public bool TryGetType(IRunTimeClassifier classifier, out Type type)
        {
            // Success means the factory returned a non-null Type for the classifier.
            type = RunTimeModelManagerFactory.GetType(classifier);
            return type != null;
        }
        public IRunTimeRole GetRole(int classId, IRunTimeAssociationEnd associationEnd)
        {
            // classId is narrowed to short before the lookup; in an unchecked context a value
            // outside the short range wraps, e.g. 32768 becomes -32768. The method returns null
            // when either the classifier or its role for associationEnd is missing.
            if (!TryGetClassifier((short)classId, out var classifier))
                return null;
            return classifier.TryGetRole(associationEnd, out var role) ? role : null;
        }
        public bool TryGetClassifier(short shortClassId, out IRunTimeClassifier classifier)
        {
            // The TryGetClassifier overloads differ only in the key handed to the factory: a short
            // id, a CLR type, a qualified name or a Guid.
            classifier = RunTimeModelManagerFactory.GetRunTimeClassifier(shortClassId);
            return classifier != null;
        }
        public bool TryGetClassifier(Type type, out IRunTimeClassifier classifier)
        {
            classifier = RunTimeModelManagerFactory.GetRunTimeClassifier(type);
            return classifier != null;
        }
        /// <summary> Трайгет классификатор по имени. </summary>
        /// <param name="qualifiedName"> A name of the qualified. </param>
        /// <param name="classifier">    [out] A Classifier. </param>
        /// <returns> true if it succeeds, false if it fails. </returns>
        public bool TryGetClassifier(string qualifiedName, out IRunTimeClassifier classifier)
        {
            classifier = RunTimeModelManagerFactory.GetRunTimeClassifierByQualifiedName(qualifiedName);
            return classifier != null;
        }
        public bool TryGetClassifier(Guid id, out IRunTimeClassifier classifier)
        {
            classifier = RunTimeModelManagerFactory.GetRunTimeClassifier(id);
            return classifier != null;
        }
        /// <summary> Attempts to get interface. </summary>
        /// <param name="qualifiedName"> A name of the qualified. </param>
        /// <param name="classifier">    [out] A Classifier. </param>
        /// <returns> true if it succeeds, false if it fails. </returns>
        public bool TryGetInterface(string qualifiedName, out IRunTimeInterface classifier)
        {
            // The qualified-name and type lookups go through the general classifier lookup and
            // then use as, so a classifier of another kind yields false rather than an exception.
            classifier = RunTimeModelManagerFactory.GetRunTimeClassifierByQualifiedName(qualifiedName) as IRunTimeInterface;
            return classifier != null;
        }
        public bool TryGetInterface(Guid id, out IRunTimeInterface classifier)
        {
            classifier = RunTimeModelManagerFactory.GetRunTimeInterface(id);
            return classifier != null;
        }
        public bool TryGetInterface(Type type, out IRunTimeInterface classifier)
        {
            classifier = RunTimeModelManagerFactory.GetRunTimeClassifier(type) as IRunTimeInterface;
            return classifier != null;
        }
        public bool TryGetClass(string qualifiedName, out IRunTimeClass classifier)
        {
            // The same as filter applies here: a name that resolves to a classifier which is not a
            // class gives false.
            classifier = RunTimeModelManagerFactory.GetRunTimeClassifierByQualifiedName(qualifiedName) as IRunTimeClass;
            return classifier != null;
        }
        public bool TryGetClass(Guid id, out IRunTimeClass classifier)
        {
            // The Guid overload uses the factory's class-specific lookup instead of filtering a
            // general classifier.
            classifier = RunTimeModelManagerFactory.GetRunTimeClass(id);
            return classifier != null;
        }
        /// <summary>
        /// Static because it reads no instance state, like TryGetPackage and TryGetAssociation, so
        /// all three can be called without a manager instance.
        /// </summary>
        public static bool TryGetEnumeration(Guid id, out IRunTimeEnumeration enumeration)
        {
            enumeration = RunTimeModelManagerFactory.GetRunTimeEnumeration(id);
            return enumeration != null;
        }
        public bool TryGetClass(short shortClassid, out IRunTimeClass classifier)
        {
            // The short id is resolved as a general classifier and then filtered with as, like the
            // name and type overloads.
            classifier = RunTimeModelManagerFactory.GetRunTimeClassifier(shortClassid) as IRunTimeClass;
            return classifier != null;
        }
        public bool TryGetClass(Type type, out IRunTimeClass classifier)
        {
            classifier = RunTimeModelManagerFactory.GetRunTimeClassifier(type) as IRunTimeClass;
            return classifier != null;
        }
        internal static bool TryGetPackage(Guid id, out IRunTimePackage package)
        {
            package = RunTimeModelManagerFactory.GetRunTimePackage(id);
            return package != null;
        }
        internal static bool TryGetAssociation(Guid id, out IRunTimeAssociation association)
        {
            association = RunTimeModelManagerFactory.GetRunTimeAssociation(id);
            return association != null;
        }
        /// <summary>
        /// Private; within this class only GetAssociationClassInfo calls it.
        /// </summary>
        private static bool TryGetAssociationClassInfo(Guid id, out IRunTimeAssociationClassInfo info)
        {
            info = RunTimeModelManagerFactory.GetRunTimeAssociationClassInfo(id);
            return info != null;
        }
    }
}
