/*
 * Declares a package as a tree node owned by another package, listing sub-packages, classes,
 * interfaces, associations and enumerations. Each list except enumerations also has an All
 * variant.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Runtimemodel.Interfaces
{
  public interface IRunTimePackage : IRunTimeElement
  {
    new IRunTimePackage Owner { get; }
    IReadOnlyList<IRunTimePackage> Packages { get; }
    IReadOnlyList<IRunTimePackage> AllPackages { get; }
    IReadOnlyList<IRunTimeClass> Classes { get; }
    IReadOnlyList<IRunTimeClass> AllClasses { get; }
    IReadOnlyList<IRunTimeInterface> Interfaces { get; }
    IReadOnlyList<IRunTimeInterface> AllInterfaces { get; }
    IReadOnlyList<IRunTimeAssociation> Associations { get; }
    IReadOnlyList<IRunTimeAssociation> AllAssociations { get; }
    IReadOnlyList<IRunTimeEnumeration> Enumerations { get; }
    string ModelName { get; }
  }
}
