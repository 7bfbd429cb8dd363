/*
 * Declares an association end: the classifier it attaches to, its opposite and parent ends, a
 * persisted name, and flags for multiplicity, ordering, composition, navigation and derivation.
 */
using Welletec.Polynom.Engine.Metamodel.Enums;

namespace Welletec.Polynom.Engine.Runtimemodel.Interfaces
{
  /// <summary>
  /// Values are numbered from zero in declaration order, so inserting a member before others shifts
  /// every later number.
  /// </summary>
  public enum MultiplicityKind
  {
    OneToOne,
    OneToMany,
    ManyToOne,
    ManyToMany,
    ToAssociationClass,
    // Members the application server's callers use.
    ZeroToOne,
    Single
  }

  public interface IRunTimeAssociationEnd : IRunTimeElement
  {
    new IRunTimeAssociation Owner { get; }
    IRunTimeClassifier Classifier { get; }
    IRunTimeAssociation Association { get; }
    IRunTimeAssociationEnd OtherEnd { get; }
    IRunTimeAssociationEnd ParentAssociationEnd { get; }
    /// <summary>
    /// PersistentName is the only settable member here, so callers can change the stored name after
    /// the end is built.
    /// </summary>
    string PersistentName { get; set; }
    bool IsMultiple { get; }
    bool IsOrdered { get; }
    bool IsComposite { get; }
    bool IsNavigable { get; }
    bool IsDerived { get; }
    MultiplicityKind Kind { get; }

    IRunTimeAssociationClassInfo AssociationClassInfo { get; }
  }
}
