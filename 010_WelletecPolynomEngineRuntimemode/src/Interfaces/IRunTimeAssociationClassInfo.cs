/*
 * Describes, from one association end, how an association class sits between a source and a target
 * classifier, through the association, the class and three ends.
 */
namespace Welletec.Polynom.Engine.Runtimemodel.Interfaces
{
  public interface IRunTimeAssociationClassInfo : IRunTimeElement
  {
    new IRunTimeAssociationEnd Owner { get; }
    IRunTimeAssociation Association { get; }
    IRunTimeClassifier Source { get; }
    IRunTimeClassifier Target { get; }

    IRunTimeClass AssociationClass { get; }
    IRunTimeAssociationEnd SourceEnd { get; }
    IRunTimeAssociationEnd TargetEnd { get; }
    IRunTimeAssociationEnd AssociationClassEnd { get; }
  }
}
