/*
 * A role is the member a classifier gets for one association end; it mirrors that end's
 * multiplicity, ordering, composition and navigation flags and adds IsCorrelates.
 */
namespace Welletec.Polynom.Engine.Runtimemodel.Interfaces
{
  public interface IRunTimeRole : IRunTimeClassifierMember
  {
    IRunTimeAssociationEnd AssociationEnd { get; }
    IRunTimeClassifier Classifier { get; }
    IRunTimeAssociation Association { get; }

    bool IsMultiple { get; }
    bool IsOrdered { get; }
    bool IsComposite { get; }
    bool IsNavigable { get; }
    bool IsCorrelates { get; }
    MultiplicityKind Kind { get; }

    IRunTimeAssociationClassInfo AssociationClassInfo { get; }
  }
}
