/*
 * Declares the registry over loaded models: a Guid hash, the models, every class and a list of
 * deployers. Models are found by Guid or name. Classifiers, interfaces and classes are found by
 * qualified name, Guid or CLR type, and classifiers and classes also by short class id. Each
 * lookup returns false on a miss, as the Try pattern requires.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Runtimemodel.Interfaces
{
  public interface IRunTimeModelManager
  {
    Guid Hash { get; }
    IList<IRunTimeModel> Models { get; }
    IList<IRunTimeClass> AllClasses { get; }
    IList<object> Deployers { get; }

    IRunTimeModel this[Guid id] { get; }
    IRunTimeModel this[string name] { get; }

    bool TryGetClassifier(string qualifiedName, out IRunTimeClassifier classifier);
    bool TryGetClassifier(Guid id, out IRunTimeClassifier classifier);
    bool TryGetClassifier(short shortClassId, out IRunTimeClassifier classifier);
    bool TryGetClassifier(Type type, out IRunTimeClassifier classifier);

    bool TryGetInterface(string qualifiedName, out IRunTimeInterface classifier);
    bool TryGetInterface(Guid id, out IRunTimeInterface classifier);
    /// <summary>
    /// Interfaces have no short-id overload, unlike classifiers and classes.
    /// </summary>
    bool TryGetInterface(Type type, out IRunTimeInterface classifier);

    bool TryGetClass(string qualifiedName, out IRunTimeClass classifier);
    bool TryGetClass(Guid id, out IRunTimeClass classifier);
    bool TryGetClass(short shortClassid, out IRunTimeClass classifier);
    bool TryGetClass(Type type, out IRunTimeClass classifier);

    /// <summary>
    /// TryGetType maps from a classifier to its CLR type, the reverse of TryGetClassifier(Type).
    /// </summary>
    bool TryGetType(IRunTimeClassifier classifier, out Type type);

    IRunTimeRole GetRole(int identifierClassId, IRunTimeAssociationEnd otherEnd);
  }
}
