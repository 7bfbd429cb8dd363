using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

/// <summary>
/// What a simple search condition targets: a property definition or a contract property source.
/// </summary>
public interface ISearchConditionTargetQualifier : IModelObject
{
}
