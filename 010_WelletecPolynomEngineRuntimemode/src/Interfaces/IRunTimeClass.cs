/*
 * Extends a classifier into a class with one direct super-class, flattened super- and sub-class
 * lists, persistence and singleton flags, and a link to an association.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Runtimemodel.Interfaces
{
  public interface IRunTimeClass : IRunTimeClassifier
  {
    bool IsSubClassOf(IRunTimeClass cls);

    bool IsSingleton { get; }
    bool IsAbstract { get; }
    IRunTimeClass SuperClass { get; }
    IReadOnlyList<IRunTimeClass> AllSuperClasses { get; }
    IReadOnlyList<IRunTimeClass> AllSubClasses { get; }
    IRunTimeAssociation Association { get; }
    string ClassDescription { get; }
    bool IsPersistent { get; }
    /// <summary>
    /// IsAssociation and Association sit side by side, so a class can report itself as an
    /// association while also exposing which one.
    /// </summary>
    bool IsAssociation { get; }
    bool CanBeReference { get; }

    IRunTimeInterface MainInterface { get; }
  }
}
