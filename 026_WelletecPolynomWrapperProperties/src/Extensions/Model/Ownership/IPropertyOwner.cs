/*
 * Declares a property owner: an object that realizes contracts, holds property values assigned to
 * qualifiers and sources, and exposes the resulting properties. Contract realization comes as Can,
 * Realize and Derealize calls. Each role link is kept as an Ensure, Get and Remove triple over a
 * contract, source or qualifier key. Values are assigned, deleted, cloned, copied or linked
 * through the Static… and Clone… members. Protection is stored as a byte, and access rights are
 * resolved per contract property source.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership
{
    /// <summary>
    /// Extends IPropertyValueOwner, so an owner can be passed anywhere a value owner is expected,
    /// for example to the factory's CreateDirectProperty.
    /// </summary>
    public interface IPropertyOwner : IPropertyValueOwner
    {
        /// <summary>
        /// Typed as IPropertyValueOwnerData, which is also the key type of the registry's
        /// assigned-value dictionaries.
        /// </summary>
        IPropertyValueOwnerData Data { get; }

        int Hash { get; set; }



        IModelCollection<IContract> AllContracts { get; }

        IModelCollection<IContract> RealizedContract { get; }

        IModelCollection<IContract> RealizedContracts { get; }

        IModelCollection<IConcept> AutoAppointedConcepts { get; }

        IModelCollection<IAppointedFormula> AutoAppointedFormulas { get; }

        IModelCollection<IContractRealization> ContractRealization { get; }

        IModelCollection<IContractPropertySource> ContractPropertySource { get; }

        IModelCollection<IContractPropValue> ContractPropValueData { get; }

        IModelCollection<IContractPropertySource> DirectFormulaSource { get; }

        IModelCollection<IConcept> InheritedConcepts { get; }

        IModelCollection<IOwnerFormula> OwnerFormulaData { get; }

        IModelCollection<IPropertyImplementation> PropertyImplementationData { get; }

        IModelCollection<IPropertyQualifier> PropertyQualifier { get; }

        IModelCollection<IOwnerScope> Scopes { get; }

        /// <summary>
        /// Properties has no options, while GetProperties takes options that default to
        /// OwnerPropertiesOptions.Default.
        /// </summary>
        List<IProperty> Properties { get; }

        List<IProperty> GetProperties(OwnerPropertiesOptions options = OwnerPropertiesOptions.Default);

        /// <summary>
        /// A settable flag; the registry's Prefetch methods take owners of this type.
        /// </summary>
        bool Prefetched { get; set; }

        IProperty TileImage { get; }

        /// <summary>
        /// Realize and Derealize each have a matching Can… check that takes the same contract.
        /// </summary>
        IContractRealization RealizeContract(IContract contract);

        bool DerealizeContract(IContract contract);

        bool CanRealizeContract(IContract contract);

        bool CanDerealizeContract(IContract contract);

        /// <summary>
        /// In each role triple, Ensure and Get return the role's link object, and Remove reports
        /// success as a bool.
        /// </summary>
        IContractRealization EnsureRoleRealizedContract(IContract obj);

        IContractRealization GetRoleRealizedContract(IContract obj);

        bool RemoveRoleRealizedContract(IContract obj);

        IContractPropValue EnsureRoleContractPropertySource(IContractPropertySource obj);

        IContractPropValue GetRoleContractPropertySource(IContractPropertySource obj);

        bool RemoveRoleContractPropertySource(IContractPropertySource obj);

        IOwnerFormula EnsureRoleDirectFormulaSource(IContractPropertySource obj);

        IOwnerFormula GetRoleDirectFormulaSource(IContractPropertySource obj);

        bool RemoveRoleDirectFormulaSource(IContractPropertySource obj);

        IPropertyImplementation EnsureRolePropertyQualifier(IPropertyQualifier obj);

        IPropertyImplementation GetRolePropertyQualifier(IPropertyQualifier obj);

        bool RemoveRolePropertyQualifier(IPropertyQualifier obj);

        /// <summary>
        /// The ignoreEvents flag is passed on each call, so a caller can read properties with or
        /// without events per request.
        /// </summary>
        IOwnerProperties GetOwnerProperties(bool ignoreEvents);

        IOwnerProperties GetOwnerProperties(OwnerPropertiesOptions options, bool ignoreEvents);
        /// <summary>
        /// Looks up a value by definition code alone, whereas GetProperty below also takes a
        /// contract.
        /// </summary>
        IPropertyValue GetPropertyValue(string propDefCode); 
        IProperty GetProperty(string propDefCode, IContract contract, bool ignoreEvents);

        IProperty GetProperty(IPropertyQualifier qualifier, bool ignoreEvents);

        List<IProperty> GetAllSuitableProperties(IPropertyQualifier qualifier, OwnerPropertiesOptions options);

       

        /// <summary>
        /// Rights are resolved per contract property source, and the method below returns the
        /// publishers for changes to that right.
        /// </summary>
        Right GetRightForPropertyByContractPropertySource(IContractPropertySource contractPropertySource);

        IReadOnlyCollection<IPublisher> GetRightByContractPropertySourceChangedEventPublishers(IContractPropertySource contractPropertySource);

        /// <summary>
        /// Protection is a byte: SetProtection writes it, TryGetProtection reports through a bool
        /// whether one is present, and GetProtection returns it directly.
        /// </summary>
        void SetProtection(byte protection);

        bool TryGetProtection(out byte protection);

        /// <summary>
        /// The concept appointer defaults to null, so callers may omit it.
        /// </summary>
        IEnumerable<IContract> GetAllContracts(IConceptAppointer conceptAppointer = null);

        void ClonePropertyValue(IConceptPropertySource conceptPropertySource);

        IAssignedPropValue GetAssignedPropValue(IPropertyQualifier propertyQualifier);

        /// <summary>
        /// The contract realization defaults to null; StaticDelete and IsValueValidByUniqueness
        /// take it the same way.
        /// </summary>
        void StaticAssign(IContractPropertySource contractPropertySource, IPropertyValue propertyValue,
                          IMeasureUnit measureUnit, IContractRealization contractRealization = null);

        /// <summary>
        /// Unlike StaticAssign, this variant takes a concept property source, has no realization
        /// argument and returns a bool.
        /// </summary>
        bool StaticAssignDirect(IConceptPropertySource conceptPropertySource, IPropertyValue propertyValue,
                                IMeasureUnit measureUnit);

        bool DeleteContractPropValueBy(IContractPropertySource conceptPropertySource);

        IEnumerable<IConcept> GetHighIndependentBuiltinConcepts();

        bool Realizes(IContract contract);

        void ClonePropertyValues(IContract contract);

        void StaticDelete(IContractPropertySource conceptPropertySource,
                          IContractRealization contractRealization = null);

        /// <summary>
        /// Checks a cloned qualifier for an origin implementation, and the method below creates a
        /// cloned implementation that links the origin qualifier and the cloned qualifier to a
        /// target owner.
        /// </summary>
        bool HasOriginImpl(IPropertyQualifier clonedPropertyQualifier);

        IPropertyImplementation CreateClonedPropertyImpl(IPropertyQualifier originPropertyQualifier,
                                                         IPropertyOwner targetPropertyOwner,
                                                         IPropertyQualifier clonedPropertyQualifier);

        /// <summary>
        /// Takes the same arguments as StaticAssign, so a value can be checked for uniqueness
        /// before it is assigned.
        /// </summary>
        bool IsValueValidByUniqueness(IContractPropertySource contractPropertySource, IPropertyValue propValue,
                                      IMeasureUnit measureUnit, IContractRealization contractRealization = null);

        /// <summary>
        /// Links a source's value to a destination owner, and StaticDeleteLinked at the end takes
        /// only the source.
        /// </summary>
        void StaticAssignLinked(IContractPropertySource contractPropertySource, IPropertyOwner destinationPropertyOwner);

        /// <summary>
        /// Copies this owner's values onto dstOwner.
        /// </summary>
        void CopyPropertyValues(IPropertyOwner dstOwner);

        void AddDynamicProperty(IContractPropertySource contractPropertySource);

        IContractRealization GetContractRealization(IContract contract);

        byte GetProtection();

        ISet<IContract> GetRealizedContracts();

        void StaticDeleteLinked(IContractPropertySource conceptPropertySource);
    }
}
