/*
 * Builds the runtime form of a model class from its metamodel IClass in stages. The constructor
 * registers the instance with RunTimeModelManagerFactory and reuses or creates its main interface.
 * Create copies the class flags and names. Prepare resolves superclasses, subclasses, association,
 * implementors and super interfaces through the manager. PostPrepare then registers this class and
 * every subclass as implementors of the main interface. Attributes and roles passed through the
 * base include hooks are also added to that interface.
 */
#nullable enable

using Welletec.Polynom.Common.Threads;
using Welletec.Polynom.Engine.Metamodel.Extensions;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

using AML = Welletec.Polynom.Engine.Metamodel;

namespace Welletec.Polynom.Engine.Runtimemodel.Classes
{
    internal class RunTimeClass : RunTimeClassifier, IRunTimeClass
    {
        #region Properties

        public bool IsSingleton { get; }

        public string? ClassDescription { get; private set; }

        public bool IsAbstract { get; private set; }

        /// <summary>
        /// Until Create sets IsPersistent, it is false, so a new instance reports itself as
        /// transient.
        /// </summary>
        public override bool IsTransient { get { return !IsPersistent; } }

        public bool IsPersistent { get; private set; }

        public bool IsAssociation { get { return Association != null; } }

        private bool? _canBeReference;
        public bool CanBeReference
        {
            // Computed on the first read and cached, so attributes added after that read do not
            // change the answer.
            get {  return _canBeReference ?? (bool)(_canBeReference =  AllAttributes.Any()); }
        }

        #endregion

        #region IRunTimeClass

        #region Properties

        public IRunTimeInterface MainInterface { get; }

        /// <summary>
        /// Empty until Prepare fills it, so AllSuperClasses and IsSubClassOf see nothing before
        /// that stage.
        /// </summary>
        private readonly ConcurrentList<IRunTimeClass> _allSuperClasses = new ConcurrentList<IRunTimeClass>();
        public IReadOnlyList<IRunTimeClass> AllSuperClasses { get { return _allSuperClasses.Items; } }

        private readonly ConcurrentList<IRunTimeClass> _allSubClasses = new ConcurrentList<IRunTimeClass>();
        public IReadOnlyList<IRunTimeClass> AllSubClasses { get { return _allSubClasses.Items; } }

        public IRunTimeClass? SuperClass { get; private set; }

        public IRunTimeAssociation? Association { get; private set; }

        #endregion
        /// <summary>
        /// Создает экземпляр класса RunTimeClass
        /// </summary>
        public RunTimeClass(IRunTimePackage package, IClass source)
            : base(package, source)
        {
            // The class counts as a singleton when its source carries the IsSingleton stereotype
            // instance.
            IsSingleton = source.GetStereoTypeInstance<AML.StandardStereotypes.IsSingleton>() != null;

            // To provide RunTimeModelManager.GetRunTimeClass in After Prepare Stage
            RunTimeModelManagerFactory.SetRunTimeClass(Id, this);

            // For a class named Order in model Sales, this gives IOrder, Sales.IOrder and
            // Welletec.Polynom.Wrapper.Sales.IOrder.
            string interfaceName = "I" + source.Name;
            string interfaceTypeName = package.ModelName + "." + interfaceName;
            string interfaceWrappreTypeName = "Welletec.Polynom.Wrapper." + package.ModelName + "." + interfaceName;

            // An interface already registered under the same type name is reused. In that case the
            // constructor returns here and adds nothing to the package.
            MainInterface = RunTimeModelManagerFactory.GetRunTimeInterface(interfaceTypeName);
            if (MainInterface != null) return;

            MainInterface = new RunTimeInterface(package, interfaceName, interfaceTypeName, interfaceWrappreTypeName);
            ((RunTimePackage)package).AddInterface(MainInterface);
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            return $"{Name}: {ShortClassId}";
        }

        bool IRunTimeClass.IsSubClassOf(IRunTimeClass cls)
        {
            // The list holds all ancestors, so the check is transitive: a grandparent counts. It
            // returns false before Prepare has run.
            return _allSuperClasses.IndexOf(cls) >= 0;
        }

        internal override void Create(RunTimeModelManager manager, IClassifier source)
        {
            base.Create(manager, source);

            IClass cls = (IClass)source;

            IsAbstract = cls.IsAbstract;
            // Only IsPersistent is stored; IsTransient is derived from it.
            IsPersistent = cls.IsPersistent;

            ClassDescription = cls.GetClassDescription();
            PersistentName = cls.GetPersistentName(null, true);
        }

        internal override void Prepare(RunTimeModelManager manager, IClassifier source)
        {
            base.Prepare(manager, source);

            IClass cls = (IClass)source;

            // Each related class is looked up in the manager by its Id, so those classes must
            // already be known to the manager when Prepare runs.
            FillSuperClasses(manager, cls);
            FillSubClasses(manager, cls);

            // Throws ArgumentException when a declared superclass is not known to the manager. A
            // class without a superclass leaves SuperClass null.
            SetSuperClass(manager, cls);
            SetAssociation(manager, cls);

            FillImplementors(manager, source);

            FillSuperInterfaces(manager, cls);
        }

        private void FillSuperClasses(RunTimeModelManager manager, IClass source)
        {
            foreach (IClass item in source.AllSuperClasses)
            {
                _allSuperClasses.Add(manager.GetClass(item.Id));
            }
        }

        private void FillSubClasses(RunTimeModelManager manager, IClass source)
        {
            foreach (IClass item in source.AllSubClasses())
            {
                _allSubClasses.Add(manager.GetClass(item.Id));
            }
        }

        private void SetSuperClass(RunTimeModelManager manager, IClass source)
        {
            if (source.SuperClass != null)
            {
                if (manager.TryGetClass(source.SuperClass.Id, out IRunTimeClass? runTimeClass))
                {
                    SuperClass = runTimeClass;
                }
                else throw new ArgumentException("SuperClass");
            }
        }

        private void SetAssociation(RunTimeModelManager manager, IClass source)
        {
            if (source.Association != null)
            {
                // The association is looked up through a static manager method rather than the
                // passed manager. Failure throws ArgumentException, and a class without an
                // association keeps IsAssociation false.
                if (RunTimeModelManager.TryGetAssociation(source.Association.Id, out IRunTimeAssociation? runTimeAssociation))
                {
                    Association = runTimeAssociation;
                }
                else throw new ArgumentException("SuperClass");
            }
        }

        internal override void PostPrepare(RunTimeModelManager manager, IClassifier source)
        {
            base.PostPrepare(manager, source);

            // Relies on AllSubClasses filled in Prepare, so this must run after Prepare or only
            // this class becomes an implementor.
            MainInterface.AddImplementor(this);

            foreach (IRunTimeClass implementor in AllSubClasses)
            {
                MainInterface.AddImplementor(implementor);
            }
        }

        private void FillImplementors(RunTimeModelManager manager, IClassifier source)
        {
            // Collecting into a dictionary keyed by Guid drops entries that share a key before
            // they are copied into InnerImplementors.
            Dictionary<Guid, IRunTimeClass> implementors = [];
            FillImplementorSubClass(manager, (IClass)source, ref implementors);
            foreach (IRunTimeClass item in implementors.Values)
            {
                this.InnerImplementors.Add(item);
            }
        }

        private void FillSuperInterfaces(RunTimeModelManager manager, IClass source)
        {
            // A null source leaves both super interface lists untouched.
            if (source == null) return;
            // AllSuperInterfaces fills the full list, while SuperInterfaces fills the separate
            // list of direct ones.
            foreach (IInterface item in source.AllSuperInterfaces)
            {
                this.InnerAllSuperInterfaces.Add(manager.GetInterface(item.Id));
            }
            foreach (IInterface item in source.SuperInterfaces)
            {
                this.InnerSuperInterfaces.Add(manager.GetInterface(item.Id));
            }
        }

        #endregion

        /// <summary>
        /// After the base handling, the attribute is also added to the main interface so the
        /// interface carries the class's attributes. The cast requires MainInterface to be a
        /// RunTimeInterface.
        /// </summary>
        protected override void IncludeAttrubute(IList<IRunTimeClassifierMember> memberCollection, IList<IRunTimeAttribute> attributeCollection,
            IRunTimeAttribute attribute)
        {
            base.IncludeAttrubute(memberCollection, attributeCollection, attribute);

            ((RunTimeInterface)this.MainInterface).AddMember(attribute);
        }

        /// <summary>
        /// Mirrors IncludeAttrubute for roles: the base handles the role, then it is added to the
        /// main interface.
        /// </summary>
        protected override void IncludeRole(IList<IRunTimeClassifierMember> memberCollection, IList<IRunTimeRole> roleCollection,
            IRunTimeRole role)
        {
            base.IncludeRole(memberCollection, roleCollection, role);

            ((RunTimeInterface)this.MainInterface).AddMember(role);
        }
    }
}
