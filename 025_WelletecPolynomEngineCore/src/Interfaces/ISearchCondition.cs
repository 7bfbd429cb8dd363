/*
 * One query condition: the member on the left, a comparison method and a value, plus a settable
 * ignore-case flag and parameter name.
 */
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
  public interface ISearchCondition
  {
    IRunTimeClassifierMember LeftAttribute { get; }

    ComparisonMethod ComparisonMethod { get; }

    bool IgnoreCase { get; set; }

    string ParameterName { get; set; }

    object Value { get; }
  }
}
