using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// This interface represents object mapped to IOwnerScope persistence class.
/// </summary>
public partial interface IOwnerScopeData :
    ICoreObject
{
	/// <summary>
	/// Gets or sets scopeStoredCondition role.
	/// </summary>
	public IStoredConditionData ScopeStoredCondition { get; set; }
}
