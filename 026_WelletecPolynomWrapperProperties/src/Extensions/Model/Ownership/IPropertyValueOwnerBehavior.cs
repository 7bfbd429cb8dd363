/*
 * This is the full property behaviour of an owner. It covers the contracts it holds and realizes,
 * the contract property values and owner formulas on those contracts, its qualifiers, and the
 * IProperty views built over them. Links to contract property sources, directFormulaSource entries
 * and qualifiers are handled by role members. Each role has Ensure, Get and Remove members that
 * take the far end and return the linking object. Other members realize and derealize contracts,
 * assign, clone, copy and delete values, and read and set a protection byte. One checks a value
 * for uniqueness before it is stored.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

public interface IPropertyValueOwnerBehavior : ICustomPropertyValueOwnerBehavior
{
    int Hash { get; set; }
    IModelCollection<IContract> AllContracts { get; }
    IModelCollection<IContract> RealizedContract { get; }
    IModelCollection<IContract> RealizedContracts { get; }
    IModelCollection<IContractRealization> ContractRealization { get; }
    IModelCollection<IContractPropertySource> ContractPropertySource { get; }
    IModelCollection<IContractPropValue> ContractPropValueData { get; }
    IModelCollection<IContractPropertySource> DirectFormulaSource { get; }
    IModelCollection<IConcept> InheritedConcepts { get; }
    IModelCollection<IOwnerFormula> OwnerFormulaData { get; }
    IModelCollection<IPropertyImplementation> PropertyImplementationData { get; }
    IModelCollection<IPropertyQualifier> PropertyQualifier { get; }

    #region role Contract realizedContract

    /// <summary>
    /// Every role region here has one shape: the far-end object goes in, the link-typed object
    /// comes back, and Remove returns a bool. In this region a contract maps to an
    /// IContractRealization.
    /// </summary>
    IContractRealization EnsureRoleRealizedContract(IContract obj);
    IContractRealization GetRoleRealizedContract(IContract obj);
    bool RemoveRoleRealizedContract(IContract obj);

    #endregion

    #region role ContractPropertySource contractPropertySource

    /// <summary>
    /// The contractPropertySource and directFormulaSource roles both take an
    /// IContractPropertySource but return different link types. This one returns an
    /// IContractPropValue; the next returns an IOwnerFormula.
    /// </summary>
    IContractPropValue EnsureRoleContractPropertySource(IContractPropertySource obj);
    IContractPropValue GetRoleContractPropertySource(IContractPropertySource obj);
    bool RemoveRoleContractPropertySource(IContractPropertySource obj);

    #endregion

    #region role ContractPropertySource directFormulaSource

    IOwnerFormula EnsureRoleDirectFormulaSource(IContractPropertySource obj);
    IOwnerFormula GetRoleDirectFormulaSource(IContractPropertySource obj);
    bool RemoveRoleDirectFormulaSource(IContractPropertySource obj);

    #endregion

    #region role PropertyQualifier PropertyQualifier

    /// <summary>
    /// A qualifier maps to an IPropertyImplementation. IPropertyQualifier's PropValueOwnerImpl role
    /// returns that same type when given an owner.
    /// </summary>
    IPropertyImplementation EnsureRolePropertyQualifier(IPropertyQualifier obj);
    IPropertyImplementation GetRolePropertyQualifier(IPropertyQualifier obj);
    bool RemoveRolePropertyQualifier(IPropertyQualifier obj);

    #endregion

    List<IProperty> Properties { get; }

    /// <summary>
    /// Options default to Default. From the flag values that is 0xE004: LinkedProperties 0x2000,
    /// NonLinkedProperties 0x4000, DynamicWithValue 0x8000 and OwnProperties 0x04. Properties takes
    /// no options at all.
    /// </summary>
    List<IProperty> GetProperties(OwnerPropertiesOptions options = OwnerPropertiesOptions.Default);

    #region GetPropertyValue

    /// <summary>
    /// Запрашивает значение свойства по коду определения свойства.
    /// </summary>
    /// <param name="propDefCode">Код определения свойства.</param>
    /// <returns>Значение свойства.</returns>
    IPropertyValue GetPropertyValue(string propDefCode);

    #endregion

    #region GetProperty

    /// <summary>
    /// Возвращает свойство <see cref="IPropertyValueOwnerBehavior"/> по определению <paramref name="propDefCode"/> и концепту <paramref name="contract"/>
    /// </summary>
    /// <param name="propDefCode">Код определения свойства.</param>
    /// <param name="contract">Контракт, владеющий определением этого свойства.</param>
    /// <param name="ignoreEvents">Игнорировать события при запросе значения свойства.</param>
    IProperty GetProperty(string propDefCode, IContract contract, bool ignoreEvents);

    /// <summary>
    /// Возвращает свойство <see cref="IPropertyValueOwnerBehavior"/> по классификатору модели <paramref name="qualifier"/>.
    /// </summary>
    /// <param name="qualifier">Классификатор определения свойства <see cref="IPropertyQualifier"/>.</param>
    /// <param name="ignoreEvents">Игнорировать события при запросе значения свойства.</param>
    IProperty GetProperty(IPropertyQualifier qualifier, bool ignoreEvents);

    /// <param name="ignoreEvents">Игнорировать события при запросе значения свойства.</param>
    /// <returns>Свойства</returns>
    IOwnerProperties GetOwnerProperties(bool ignoreEvents);

    /// <param name="options">Определяет опции возвращаемых свойств владельца.</param>
    /// <param name="ignoreEvents">Игнорировать события при запросе значения свойства.</param>
    /// <returns>Свойства</returns>
    IOwnerProperties GetOwnerProperties(OwnerPropertiesOptions options, bool ignoreEvents);

    #endregion

    #region Additional

    /// <summary>
    /// Protection is one byte. SetProtection writes it and GetProtection reads it. TryGetProtection
    /// follows the Try pattern: it returns false rather than a value when none can be given.
    /// </summary>
    void SetProtection(byte protection);

    #endregion

    /// <summary>
    /// The concept appointer is optional and defaults to null, so callers may ask for all contracts
    /// without one.
    /// </summary>
    IEnumerable<IContract> GetAllContracts(IConceptAppointer conceptAppointer = null);
    IEnumerable<IConcept> GetHighIndependentBuiltinConcepts();
    /// <summary>
    /// RealizeContract returns the resulting IContractRealization, while DerealizeContract returns
    /// only a bool. CanRealizeContract, CanDerealizeContract and Realizes all return bools for the
    /// same contract argument.
    /// </summary>
    IContractRealization RealizeContract(IContract contract);
    void ClonePropertyValue(IContractPropertySource contractPropertySource);
    IAssignedPropValue GetAssignedPropValue(IPropertyQualifier propertyQualifier);
    /// <summary>
    /// StaticAssignDirect returns a bool and takes no contract realization. StaticAssign returns
    /// nothing, and it and StaticDelete accept an optional realization that defaults to null.
    /// </summary>
    bool StaticAssignDirect(IContractPropertySource contractPropertySource, IPropertyValue propertyValue, IMeasureUnit measureUnit);
    bool DeleteContractPropValueBy(IContractPropertySource conceptPropertySource);
    void ClonePropertyValues(IContract contract);
    void StaticDelete(IContractPropertySource contractPropertySource, IContractRealization contractRealization = null);
    void StaticDeleteLinked(IContractPropertySource conceptPropertySource);
    void StaticAssign(IContractPropertySource conceptPropertySource, IPropertyValue propertyValue, IMeasureUnit measureUnit, IContractRealization contractRealization = null);
    bool DerealizeContract(IContract contract);
    byte GetProtection();
    bool TryGetProtection(out byte protection);
    /// <summary>
    /// CopyPropertyValues targets another owner. In the cloning pair, HasOriginImpl checks a cloned
    /// qualifier, and CreateClonedPropertyImpl returns the new IPropertyImplementation for a target
    /// owner from the origin and cloned qualifiers.
    /// </summary>
    void CopyPropertyValues(IPropertyOwner dstOwner);
    bool HasOriginImpl(IPropertyQualifier clonedPropertyQualifier);
    IPropertyImplementation CreateClonedPropertyImpl(IPropertyQualifier originPropertyQualifier, IPropertyOwner targetPropertyOwner, IPropertyQualifier clonedPropertyQualifier);
    void StaticAssignLinked(IContractPropertySource contractPropertySource, IPropertyOwner destinationPropertyOwner);
    void DeleteLinkedPropertyValues(IEnumerable<IPropertyImplementation> propertyImplementations);
    /// <summary>
    /// Both members return ISet&lt;IContract&gt;, so each contract appears at most once even when
    /// several ancestors lead to it.
    /// </summary>
    ISet<IContract> GetRealizedContractsAndAllAncestorsForConcepts();
    ISet<IContract> GetRealizedContracts();
    void AddDynamicProperty(IContractPropertySource contractPropertySource);
    IContractRealization GetActualContractRealization(IContract contract);
    IContractRealization GetManualContractRealization(IContract contract);
    bool CanRealizeContract(IContract contract);
    bool CanDerealizeContract(IContract contract);
    bool Realizes(IContract contract);
    List<IProperty> GetAllSuitableProperties(IPropertyQualifier qualifier, OwnerPropertiesOptions options);
    /// <summary>
    /// The check takes the same source, value, unit and realization that StaticAssign takes, so a
    /// caller can validate those arguments before assigning.
    /// </summary>
    bool IsValueValidByUniqueness(IContractPropertySource contractPropertySource, IPropertyValue propValue, IMeasureUnit measureUnit, IContractRealization contractRealization);
}
