/*
 * Declares a contract property source: a property qualifier tied to one contract and one concept
 * manager that can nest other sources and link to element factories, factory tables, formula
 * owners and property value owners. Each relation comes as a collection of far-end objects, a
 * collection of link objects, and an Ensure/Get/Remove trio keyed by the far-end object that
 * returns the link interface. Nesting is self-referential: ContainingItem and NestedItem both hold
 * IContractPropertySourceData, and two suffixed collections split the
 * INestedContractPropertySourceWrapperData links by role.
 */
namespace Welletec.Polynom.Wrapper.Properties;

using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions;

/// <summary>
/// Public interface for 'IContractPropertySourceData'.
/// </summary>
public interface IContractPropertySourceData : System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, 
IPropertyQualifierData, Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, 
Welletec.Polynom.Wrapper.Common.IAbleToHaveAbsoluteCodeData, Welletec.Polynom.Wrapper.Common.IPersistentPublisherData, 
IFormulaTargetQualifierData, ISearchConditionTargetQualifierData, Welletec.Polynom.Wrapper.Common.Extensions.IAbleToHaveConflictData, 
ISinglePropertyValueOwnerData, ICustomPropertyValueOwnerData, ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject
{        
    /// <summary>
    /// Hash kept beside the absolute-code capability, matching the member of the same name on
    /// IConceptData.
    /// </summary>
    public int AbsCodeHash { get; set; }

    public string DisplayName { get; set; }

    public bool IsNameManuallySet { get; set; }

    public ContractPropertySourceOptions Options { get; set; }

    /// <summary>
    /// Plain settable integer; this contract enforces no range or uniqueness on it.
    /// </summary>
    public int Position { get; set; }

    public IConceptManagerData ConceptManager { get; set; }

    public ICoreObjectWrapperCollection<IContractPropertySourceData> ContainingItem { get; }

    /// <summary>
    /// Containing-item and nested-item trios return the same
    /// INestedContractPropertySourceWrapperData type, so both nesting directions use one link
    /// interface.
    /// </summary>
    public INestedContractPropertySourceWrapperData EnsureRoleContainingItem(IContractPropertySourceData obj);

    public INestedContractPropertySourceWrapperData GetRoleContainingItem(IContractPropertySourceData obj);

    public bool RemoveRoleContainingItem(IContractPropertySourceData obj);

    public IContractData Contract { get; set; }

    public ICoreObjectWrapperCollection<IContractPropValueData> ContractPropValueData { get; }

    /// <summary>
    /// Element factory links are IElementFactoryContractPropertySource, a type without the Data
    /// suffix, and ElementFactoryContractPropertySource lists them.
    /// </summary>
    public ICoreObjectWrapperCollection<IElementFactoryData> ElementFactory { get; }

    public IElementFactoryContractPropertySource EnsureRoleElementFactory(IElementFactoryData obj);

    public IElementFactoryContractPropertySource GetRoleElementFactory(IElementFactoryData obj);

    public bool RemoveRoleElementFactory(IElementFactoryData obj);

    public ICoreObjectWrapperCollection<IElementFactoryContractPropertySource> ElementFactoryContractPropertySource { get; }

    public ICoreObjectWrapperCollection<IElementFactoryTableData> ElementFactoryTable { get; }

    /// <summary>
    /// Factory table links follow the same pattern with IElementFactoryTableContractPropertySource,
    /// listed under ElementFactoryTableContractPropertySource.
    /// </summary>
    public IElementFactoryTableContractPropertySource EnsureRoleElementFactoryTable(IElementFactoryTableData obj);

    public IElementFactoryTableContractPropertySource GetRoleElementFactoryTable(IElementFactoryTableData obj);

    public bool RemoveRoleElementFactoryTable(IElementFactoryTableData obj);

    public ICoreObjectWrapperCollection<IElementFactoryTableContractPropertySource> ElementFactoryTableContractPropertySource { get; }

    /// <summary>
    /// Formula owners are property value owners; their links are IOwnerFormulaData, listed under
    /// OwnerFormulaData.
    /// </summary>
    public ICoreObjectWrapperCollection<IPropertyValueOwnerData> FormulaOwner { get; }

    public IOwnerFormulaData EnsureRoleFormulaOwner(IPropertyValueOwnerData obj);

    public IOwnerFormulaData GetRoleFormulaOwner(IPropertyValueOwnerData obj);

    public bool RemoveRoleFormulaOwner(IPropertyValueOwnerData obj);

    /// <summary>
    /// A single measure unit from the Measurements wrapper namespace, settable like the other
    /// single references here.
    /// </summary>
    public Welletec.Polynom.Wrapper.Measurements.IMeasureUnitData InnerMeasureUnit { get; set; }

    public ICoreObjectWrapperCollection<INestedContractPropertySourceWrapperData> NestedContractPropertySourceWrapperData_ContainingItem { get; }

    public ICoreObjectWrapperCollection<INestedContractPropertySourceWrapperData> NestedContractPropertySourceWrapperData_NestedItem { get; }

    public ICoreObjectWrapperCollection<IContractPropertySourceData> NestedItem { get; }

    public INestedContractPropertySourceWrapperData EnsureRoleNestedItem(IContractPropertySourceData obj);

    public INestedContractPropertySourceWrapperData GetRoleNestedItem(IContractPropertySourceData obj);

    public bool RemoveRoleNestedItem(IContractPropertySourceData obj);

    public ICoreObjectWrapperCollection<IOwnerFormulaData> OwnerFormulaData { get; }

    /// <summary>
    /// A single settable IPropertySourceData, separate from the collection
    /// IConceptPropertySourceData exposes as InPropertySources.
    /// </summary>
    public IPropertySourceData PropertySource { get; set; }

    public ICoreObjectWrapperCollection<IPropertyValueOwnerData> PropValueOwner { get; }

    /// <summary>
    /// Links to value owners are IContractPropValueData records, the type listed in
    /// ContractPropValueData, whose ContractPropertySource property is typed as this interface.
    /// </summary>
    public IContractPropValueData EnsureRolePropValueOwner(IPropertyValueOwnerData obj);

    public IContractPropValueData GetRolePropValueOwner(IPropertyValueOwnerData obj);

    public bool RemoveRolePropValueOwner(IPropertyValueOwnerData obj);

    /// <summary>
    /// Read-only collection of IUniqueContractPropertyValueData, the type IContractPropValueData
    /// holds as UniqueValue.
    /// </summary>
    public ICoreObjectWrapperCollection<IUniqueContractPropertyValueData> UniqueValues { get; }
}
