/*
 * An ordering column of a search query, given by a single classifier member.
 */
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
  public interface IOrderByColumn
  {
    ISearchQuery Owner { get; }

    IRunTimeClassifierMember ClassifierMember { get; }
  }
}
