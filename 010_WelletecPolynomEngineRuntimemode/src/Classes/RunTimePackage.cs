/*
 * Builds a runtime package from a metamodel package in three passes: Create, Prepare and
 * PostPrepare. Create asks the manager to ensure runtime enumerations, interfaces, classes,
 * non-auto associations and subpackages, records the direct children, and folds each subpackage's
 * aggregate lists into this package's own. Prepare and PostPrepare walk the same source children
 * again, look up the runtime objects registered by id and call their Prepare or PostPrepare,
 * recursing into subpackages. A lookup that misses is skipped without error, so Create must have
 * run for the whole tree first.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Runtimemodel.Classes
{
  internal class RunTimePackage : RunTimeElement, IRunTimePackage
  {
    /// <summary>
    /// Direct subpackages only; _allPackages below also holds every descendant that was collected
    /// when each child was added.
    /// </summary>
    private readonly List<IRunTimePackage> _packages = new();
    private readonly List<IRunTimePackage> _allPackages = new();
    private readonly List<IRunTimeClass> _classes = new();
    private readonly List<IRunTimeClass> _allClasses = new();
    private readonly List<IRunTimeInterface> _interfaces = new();
    private readonly List<IRunTimeInterface> _allInterfaces = new();
    private readonly List<IRunTimeAssociation> _associations = new();
    private readonly List<IRunTimeAssociation> _allAssociations = new();
    /// <summary>
    /// Enumerations keep only a direct list; no aggregate over subpackages exists for them.
    /// </summary>
    private readonly List<IRunTimeEnumeration> _enumerations = new();

    public RunTimePackage(IRunTimePackage package, IPackage source) : base(package, source)
    {
      // When the source has no model, ModelName stays null.
      if (source.Model != null)
      {
        ModelName = source.Model.Name;
      }

      // Registers this instance by Id, which the base constructor has already set from the owner
      // and source.
      RunTimeModelManagerFactory.SetRunTimePackage(Id, this);
    }

    new public IRunTimePackage Owner => (IRunTimePackage)base.Owner;
    /// <summary>
    /// Each getter copies the list under its lock, so callers get a snapshot that later additions
    /// do not change.
    /// </summary>
    public IReadOnlyList<IRunTimePackage> Packages { get { lock (_packages) { return _packages.ToArray(); } } }
    public IReadOnlyList<IRunTimePackage> AllPackages { get { lock (_allPackages) { return _allPackages.ToArray(); } } }
    public IReadOnlyList<IRunTimeClass> Classes { get { lock (_classes) { return _classes.ToArray(); } } }
    public IReadOnlyList<IRunTimeClass> AllClasses { get { lock (_allClasses) { return _allClasses.ToArray(); } } }
    public IReadOnlyList<IRunTimeInterface> Interfaces { get { lock (_interfaces) { return _interfaces.ToArray(); } } }
    public IReadOnlyList<IRunTimeInterface> AllInterfaces { get { lock (_allInterfaces) { return _allInterfaces.ToArray(); } } }
    public IReadOnlyList<IRunTimeAssociation> Associations { get { lock (_associations) { return _associations.ToArray(); } } }
    public IReadOnlyList<IRunTimeAssociation> AllAssociations { get { lock (_allAssociations) { return _allAssociations.ToArray(); } } }
    public IReadOnlyList<IRunTimeEnumeration> Enumerations { get { lock (_enumerations) { return _enumerations.ToArray(); } } }
    public string ModelName { get; }

    /// <summary>
    /// Run last by Create, after this package's own elements exist.
    /// </summary>
    private void CreatePackages(RunTimeModelManager manager, IPackage source)
    {
      foreach (var package in source.Packages)
      {
        var rtPackage = manager.EnsurePackage(this, package);
        _packages.Add(rtPackage);
        _allPackages.Add(rtPackage);
        // The child's aggregate lists are copied at this moment. Anything the child gains after
        // EnsurePackage returns does not reach this package's aggregates.
        _allPackages.AddRange(rtPackage.AllPackages);
        _allClasses.AddRange(rtPackage.AllClasses);
        _allInterfaces.AddRange(rtPackage.AllInterfaces);
        _allAssociations.AddRange(rtPackage.AllAssociations);
      }
    }

    private void CreateInterface(RunTimeModelManager manager, IPackage source)
    {
      foreach (var itype in source.Interfaces)
      {
        var rtInterface = manager.EnsureInterface(this, itype);
        _interfaces.Add(rtInterface);
        _allInterfaces.Add(rtInterface);
      }
    }

    /// <summary>
    /// Updates only this package's own lists; the aggregate lists of ancestor packages, filled
    /// earlier by copying, do not receive this interface.
    /// </summary>
    public void AddInterface(IRunTimeInterface runTimeInterface)
    {
      _interfaces.Add(runTimeInterface);
      _allInterfaces.Add(runTimeInterface);
    }

    private void CreateClass(RunTimeModelManager manager, IPackage source)
    {
      foreach (var cl in source.Classes)
      {
        var rtClass = manager.EnsureClass(this, cl);
        _classes.Add(rtClass);
        _allClasses.Add(rtClass);
      }
    }
    private void CreateEnumeration(RunTimeModelManager manager, IPackage source)
    {
      foreach (var enumeration in source.Enumerations)
      {
        var rtEnumeration = manager.EnsureEnumeration(this, enumeration);
        _enumerations.Add(rtEnumeration);
      }
    }

    private void CreateAssociations(RunTimeModelManager manager, IPackage source)
    {
      // Auto associations are not created here, yet PrepareAssociations iterates all associations
      // and prepares any that are found by id.
      foreach (var association in source.Associations.Where(t => !t.IsAuto))
      {
        var rtAssociation = manager.EnsureAssociation(this, null, RunTimeAssociationType.Normal, association);
        _associations.Add(rtAssociation);
        _allAssociations.Add(rtAssociation);
      }
    }


    private void PreparePackages(RunTimeModelManager manager, IPackage source)
    {
      foreach (var package in source.Packages)
      {
        // Uses a static lookup by the source id and casts the result to RunTimePackage before
        // recursing into its Prepare.
        if (RunTimeModelManager.TryGetPackage(package.Id, out var rtPackage))
        {
          ((RunTimePackage)rtPackage).Prepare(manager, package);
        }
      }
    }

    private void PostPreparePackages(RunTimeModelManager manager, IPackage source)
    {
      foreach (var package in source.Packages)
      {
        if (RunTimeModelManager.TryGetPackage(package.Id, out var rtPackage))
        {
          ((RunTimePackage)rtPackage).PostPrepare(manager, package);
        }
      }
    }

    private void PrepareInterface(RunTimeModelManager manager, IPackage source)
    {
      foreach (var itype in source.Interfaces)
      {
        // Unlike packages, enumerations and associations, interfaces and classes are looked up
        // through the manager instance.
        if (manager.TryGetInterface(itype.Id, out IRunTimeInterface rtInterface))
        {
          ((RunTimeInterface)rtInterface).Prepare(manager, itype);
        }
      }
    }

    private void PostPrepareInterface(RunTimeModelManager manager, IPackage source)
    {
      foreach (var itype in source.Interfaces)
      {
        if (manager.TryGetInterface(itype.Id, out IRunTimeInterface rtInterface))
        {
          ((RunTimeInterface)rtInterface).PostPrepare(manager, itype);
        }
      }
    }

    private void PrepareClass(RunTimeModelManager manager, IPackage source)
    {
      foreach (var cl in source.Classes)
      {
        if (manager.TryGetClass(cl.Id, out IRunTimeClass rtClass))
        {
          ((RunTimeClass)rtClass).Prepare(manager, cl);
        }
      }
    }

    private void PrepareEnumeration(RunTimeModelManager manager, IPackage source)
    {
      foreach (var enumeration in source.Enumerations)
      {
        // Enumerations are prepared first by Prepare, ahead of the classes.
        if (RunTimeModelManager.TryGetEnumeration(enumeration.Id, out IRunTimeEnumeration rtEnumeration))
        {
          ((RunTimeEnumeration)rtEnumeration).Prepare(manager, enumeration);
        }
      }
    }

    private void PostPrepareClass(RunTimeModelManager manager, IPackage source)
    {
      foreach (var cl in source.Classes)
      {
        if (manager.TryGetClass(cl.Id, out IRunTimeClass rtClass))
        {
          ((RunTimeClass)rtClass).PostPrepare(manager, cl);
        }
      }
    }

    private void PrepareAssociations(RunTimeModelManager manager, IPackage source)
    {
      foreach (var association in source.Associations)
      {
        // Covers auto associations too, provided one is registered under that id.
        if (RunTimeModelManager.TryGetAssociation(association.Id, out IRunTimeAssociation rtAssociation))
        {
          ((RunTimeAssociation)rtAssociation).Prepare(manager, association);
        }
      }
    }

    /// <summary>
    /// Order: enumerations, interfaces, classes, associations, then subpackages. Each step adds to
    /// the direct and aggregate lists that the getters later expose.
    /// </summary>
    internal void Create(RunTimeModelManager manager, IPackage source)
    {
      CreateEnumeration(manager, source);
      CreateInterface(manager, source);
      CreateClass(manager, source);
      CreateAssociations(manager, source);
      CreatePackages(manager, source);
    }

    /// <summary>
    /// Prepare visits classes before interfaces, while Create built interfaces before classes.
    /// Reordering these calls changes which objects are already prepared when the next ones run.
    /// </summary>
    internal virtual void Prepare(RunTimeModelManager manager, IPackage source)
    {
      PrepareEnumeration(manager, source);
      PrepareClass(manager, source);
      PrepareInterface(manager, source);
      PrepareAssociations(manager, source);
      PreparePackages(manager, source);
    }

    /// <summary>
    /// Only classes, interfaces and subpackages get a post-preparation step. Enumerations and
    /// associations are prepared once only.
    /// </summary>
    internal virtual void PostPrepare(RunTimeModelManager manager, IPackage source)
    {
      PostPrepareClass(manager, source);
      PostPrepareInterface(manager, source);
      PostPreparePackages(manager, source);
    }
  }
}
