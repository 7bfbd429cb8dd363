using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// This interface represents object mapped to IOwnerFormula persistence class.
/// </summary>
public partial interface IOwnerFormulaData :
    ICoreObject
{
	/// <summary>
	/// Gets or sets usePropValue attribute.
	/// </summary>
	public bool UsePropValue { get; set; }
	/// <summary>
	/// Gets or sets directFormulaSource role.
	/// </summary>
	public IContractPropertySourceData DirectFormulaSource { get; set; }
	/// <summary>
	/// Gets or sets formula role.
	/// </summary>
	public IFormulaData Formula { get; set; }
	/// <summary>
	/// Gets or sets formulaOwner role.
	/// </summary>
	public IPropertyValueOwnerData FormulaOwner { get; set; }
}
