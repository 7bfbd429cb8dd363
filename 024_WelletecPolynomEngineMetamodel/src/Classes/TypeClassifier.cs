/*
 * Abstract base for classifiers usable as element types; it only forwards constructor arguments to
 * Classifier.
 */
namespace Welletec.Polynom.Engine.Metamodel.Classes
{
  using Welletec.Polynom.Engine.Metamodel.Enums;
  using Welletec.Polynom.Engine.Metamodel.Interfaces;
  using System;

  internal abstract class TypeClassifier : Classifier, ITypeClassifier
  {
    protected TypeClassifier(IModel model, Guid id, string name, ClassifierType type, ElementKind kind)
      : base(model, id, name, type, kind) { }
  }
}
