using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// This interface represents object mapped to IPropertyValueOwner persistence class.
/// </summary>
public partial interface IPropertyValueOwnerData :
    ICustomPropertyValueOwnerData,
    IAbleToHaveIdData
{
	/// <summary>
	/// Gets or sets hash attribute.
	/// </summary>
	public int Hash { get; set; }
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<ICompatibilityConditionForPropertyOwnerData> CompatibilityConditions { get; }
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IContractPropertySourceData> ContractPropertySource { get; }
	/// <summary>
	/// Create a new link in ContractPropertySource role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be created.</param>
	/// <returns>Created link object.</returns>
	public IContractPropValueData EnsureRoleContractPropertySource(IContractPropertySourceData obj);
	/// <summary>
	/// Gets a link from ContractPropertySource role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be get.</param>
	/// <returns>Found link.</returns>
	public IContractPropValueData GetRoleContractPropertySource(IContractPropertySourceData obj);
	/// <summary>
	/// Removes a link from ContractPropertySource role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be removed.</param>
	/// <returns>true if remove operation was performed.</returns>
	public bool RemoveRoleContractPropertySource(IContractPropertySourceData obj);
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IContractPropValueData> ContractPropValueData { get; }
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IContractRealizationData> ContractRealizationData { get; }
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IContractPropertySourceData> DirectFormulaSource { get; }
	/// <summary>
	/// Create a new link in DirectFormulaSource role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be created.</param>
	/// <returns>Created link object.</returns>
	public IOwnerFormulaData EnsureRoleDirectFormulaSource(IContractPropertySourceData obj);
	/// <summary>
	/// Gets a link from DirectFormulaSource role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be get.</param>
	/// <returns>Found link.</returns>
	public IOwnerFormulaData GetRoleDirectFormulaSource(IContractPropertySourceData obj);
	/// <summary>
	/// Removes a link from DirectFormulaSource role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be removed.</param>
	/// <returns>true if remove operation was performed.</returns>
	public bool RemoveRoleDirectFormulaSource(IContractPropertySourceData obj);
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IOwnerFormulaData> OwnerFormulaData { get; }
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IPropertyImplementationData> PropertyImplementationData { get; }
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IPropertyQualifierData> PropertyQualifier { get; }
	/// <summary>
	/// Create a new link in PropertyQualifier role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be created.</param>
	/// <returns>Created link object.</returns>
	public IPropertyImplementationData EnsureRolePropertyQualifier(IPropertyQualifierData obj);
	/// <summary>
	/// Gets a link from PropertyQualifier role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be get.</param>
	/// <returns>Found link.</returns>
	public IPropertyImplementationData GetRolePropertyQualifier(IPropertyQualifierData obj);
	/// <summary>
	/// Removes a link from PropertyQualifier role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be removed.</param>
	/// <returns>true if remove operation was performed.</returns>
	public bool RemoveRolePropertyQualifier(IPropertyQualifierData obj);
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IContractData> RealizedContract { get; }
	/// <summary>
	/// Create a new link in RealizedContract role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be created.</param>
	/// <returns>Created link object.</returns>
	public IContractRealizationData EnsureRoleRealizedContract(IContractData obj);
	/// <summary>
	/// Gets a link from RealizedContract role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be get.</param>
	/// <returns>Found link.</returns>
	public IContractRealizationData GetRoleRealizedContract(IContractData obj);
	/// <summary>
	/// Removes a link from RealizedContract role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be removed.</param>
	/// <returns>true if remove operation was performed.</returns>
	public bool RemoveRoleRealizedContract(IContractData obj);
}
