/*
 * Declares the run-time contract for an association: its two ends, its owning package, an optional
 * association class, a parent association and links to two further associations.
 */
using Welletec.Polynom.Engine.Metamodel.Enums;

namespace Welletec.Polynom.Engine.Runtimemodel.Interfaces
{
  public enum RunTimeAssociationType
  {
    Normal,
    AutoA,
    AutoB,
  }

  public interface IRunTimeAssociation : IRunTimeElement
  {
    /// <summary>
    /// The new modifier hides IRunTimeElement.Owner so that an association is always owned by a
    /// package.
    /// </summary>
    new IRunTimePackage Owner { get; }
    RunTimeAssociationType Type { get; set; }

    IRunTimeAssociationEnd EndA { get; }
    IRunTimeAssociationEnd EndB { get; }
    IRunTimeAssociation AssociationAToC { get; }
    IRunTimeAssociation AssociationBToC { get; }
    IRunTimeAssociation ParentAssociation { get; }
    IRunTimeClass AssociationClass { get; }
    string PersistentName { get; }
    bool IsTransient { get; }
  }
}
