/*
 * Declares the shared contract of run-time classifiers, which classes and enumerations extend:
 * naming, a short id, CLR type binding, and member lookup by name or number. Own and inherited
 * members are exposed separately for all members, roles and attributes. Implementors and indexes
 * are read-only lists that grow only through AddImplementor and AddIndex.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Runtimemodel.Interfaces
{
  public interface IRunTimeClassifier : IRunTimeElement
  {
    IReadOnlyList<IRunTimeInterface> AllSuperInterfaces { get; }
    IReadOnlyList<IRunTimeInterface> SuperInterfaces { get; }

    IRunTimeClassifierMember this[string memberFullName] { get; }
    /// <summary>
    /// Despite the parameter name memberFullName, this indexer takes an int, so it selects a member
    /// by number rather than by name.
    /// </summary>
    IRunTimeClassifierMember this[int memberFullName] { get; }

    /// <summary>
    /// A 16-bit id, so at most 65,536 distinct values fit; the model manager accepts it as a lookup
    /// key for classifiers and classes.
    /// </summary>
    short ShortClassId { get; }

    new IRunTimePackage Owner { get; }
    string PersistentName { get; }
    /// <summary>
    /// Both CLR types have setters, so they can be bound after the classifier itself exists.
    /// </summary>
    System.Type ClassifierType { get; set; }
    System.Type ClassifierCollectionType { get; set; }
    bool IsTransient { get; }

    /// <summary>
    /// собственных полей
    /// </summary>
    IReadOnlyList<IRunTimeClassifierMember> Members { get; }

    /// <summary>
    /// собственных + унаследованных
    /// </summary>
    IReadOnlyList<IRunTimeClassifierMember> AllMembers { get; }

    /// <summary>
    /// только свойств
    /// </summary>
    IReadOnlyList<IRunTimeRole> Roles { get; }

    /// <summary>
    /// только свойств
    /// </summary>
    IReadOnlyList<IRunTimeRole> AllRoles { get; }

    /// <summary>
    /// только атрибутов
    /// </summary>
    IReadOnlyList<IRunTimeAttribute> Attributes { get; }

    /// <summary>
    /// только атрибутов
    /// </summary>
    IReadOnlyList<IRunTimeAttribute> InheritedAttributes { get; }

    /// <summary>
    /// только атрибутов
    /// </summary>
    IReadOnlyList<IRunTimeAttribute> AllAttributes { get; }

    string QualifiedName { get; }
    IReadOnlyCollection<IRunTimeClass> Implementors { get; }
    bool ContainsImplementor(IRunTimeClass runTimeClass);
    /// <summary>
    /// The Implementors collection is read-only, so this method is the only declared way to add to
    /// it.
    /// </summary>
    void AddImplementor(IRunTimeClass runTimeClass);
    string NameSpace { get; }
    bool IsImplements(IRunTimeClassifier classifier);

    /// <summary>
    /// The Try methods report a miss through their bool result; GetRole has no such result, so its
    /// behaviour on a missing end depends on the implementation.
    /// </summary>
    bool TryGetMember(string memberName, out IRunTimeClassifierMember member);
    bool TryGetRole(IRunTimeAssociationEnd associationEnd, out IRunTimeRole role);
    IRunTimeRole GetRole(IRunTimeAssociationEnd associationEnd);
    bool TryGetRole(string name, out IRunTimeRole role);

    bool ContainsMember(IRunTimeClassifierMember member);
    bool ContainsMember(string memberFullName);

    IReadOnlyList<IRunTimeIndex> Indexes { get; }
    void AddIndex(IRunTimeIndex index);
    /// <summary>
    /// Both overloads take params lists, so an index over several members is looked up by passing
    /// all of them.
    /// </summary>
    IRunTimeIndex GetIndex(params string[] memberNames);
    IRunTimeIndex GetIndex(params IRunTimeClassifierMember[] members);
  }
}
