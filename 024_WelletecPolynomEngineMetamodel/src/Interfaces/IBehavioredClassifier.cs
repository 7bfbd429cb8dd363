/*
 * Contract for classifiers that carry behavior: realized interfaces, operations, attributes and
 * association ends. Each is exposed as a direct collection and, for most, as an All form as well,
 * with separate redefinable views for operations and attributes. Attributes and operations are
 * created by name, optionally with a GUID and a type given either as a ClassifierType or as an
 * ITypeClassifier, and are removed through the matching Delete methods. Realize and Unrealize add
 * or drop an interface.
 */
namespace Welletec.Polynom.Engine.Metamodel.Interfaces
{
  using Welletec.Polynom.Engine.Metamodel.Enums;

  /// <summary>
  /// Поведенческий классификатор
  /// </summary>
  public interface IBehavioredClassifier : ITypeClassifier
  {
    IElementCollection<IInterface> SuperInterfaces { get; }
    IElementCollection<IInterface> AllSuperInterfaces { get; }

    IElementCollection<IOperation> Operations { get; }
    IElementCollection<IOperation> AllOperations { get; }
    IElementCollection<IOperation> AllRedefinableOperations { get; }

    IElementCollection<IAssociationEnd> AllAssociationEnds { get; }
    IElementCollection<IAssociationEnd> AssociationEnds { get; }
    IClassAttribute this[string name] { get; }

    IElementCollection<IClassAttribute> AllAttributes { get; }
    IElementCollection<IClassAttribute> Attributes { get; }
    IElementCollection<IClassAttribute> AllRedefinableAttributes { get; }

    IClassAttribute CreateAttribute(string name, VisibilityKind visibility);
    IClassAttribute CreateAttribute(string name, VisibilityKind visibility, ClassifierType type);
    IClassAttribute CreateAttribute(System.Guid id, string name, VisibilityKind visibility);
    IClassAttribute CreateAttribute(string name, VisibilityKind visibility, ITypeClassifier classifier);

    void DeleteAttribute(IClassAttribute attribute);

    void Realize(IInterface realizingInterface);
    void Unrealize(IInterface unrealizingInterface);

    IOperation CreateOperation(string name, VisibilityKind visibility);
    IOperation CreateOperation(System.Guid id, string name, VisibilityKind visibility);
    void DeleteOperation(IOperation operation);
  }
}
