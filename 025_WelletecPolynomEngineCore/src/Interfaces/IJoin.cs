/*
 * A join within a search query: the joined classifier, which can be set after creation, its
 * conditions, and an alias.
 */
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
  public interface IJoin
  {
    ISearchQuery Owner { get; }

    IRunTimeClassifier Classifier { get; set; }

    IJoinConditionCollection Conditions { get; }

    string Alias { get; }
  }
}
