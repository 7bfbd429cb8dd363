using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// This interface represents object mapped to INestedContractPropertySourceWrapper persistence class.
/// </summary>
public partial interface INestedContractPropertySourceWrapperData :
    IFormulaTargetQualifierData,
    ISearchConditionTargetQualifierData
{
	/// <summary>
	/// Gets or sets containingItem role.
	/// </summary>
	public IContractPropertySourceData ContainingItem { get; set; }
	/// <summary>
	/// Gets or sets nestedItem role.
	/// </summary>
	public IContractPropertySourceData NestedItem { get; set; }
}
