/*
 * Declares the link recording that one property value owner realizes one contract, with options
 * and clone relations between realizations. Clone relations are self-referential: ClonedImpl and
 * OriginImpl both hold IContractRealizationData, their trios return IConceptClonedImplData, and
 * two suffixed collections split those links by role.
 */
namespace Welletec.Polynom.Wrapper.Properties;

using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;

/// <summary>
/// Public interface for 'IContractRealizationData'.
/// </summary>
public interface IContractRealizationData : System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, 
ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject
{        
    /// <summary>
    /// Options are typed ConceptImplementationOptions and settable per realization.
    /// </summary>
    public ConceptImplementationOptions Options { get; set; }

    public ICoreObjectWrapperCollection<IContractRealizationData> ClonedImpl { get; }

    public IConceptClonedImplData EnsureRoleClonedImpl(IContractRealizationData obj);

    public IConceptClonedImplData GetRoleClonedImpl(IContractRealizationData obj);

    public bool RemoveRoleClonedImpl(IContractRealizationData obj);

    public ICoreObjectWrapperCollection<IConceptClonedImplData> ConceptClonedImplData_ClonedImpl { get; }

    public ICoreObjectWrapperCollection<IConceptClonedImplData> ConceptClonedImplData_OriginImpl { get; }

    /// <summary>
    /// ContractRealizer and RealizedContract are the two ends, the same pair IContractData exposes
    /// through ContractRealizer and ContractRealizationData.
    /// </summary>
    public IPropertyValueOwnerData ContractRealizer { get; set; }

    public ICoreObjectWrapperCollection<IContractRealizationData> OriginImpl { get; }

    public IConceptClonedImplData EnsureRoleOriginImpl(IContractRealizationData obj);

    public IConceptClonedImplData GetRoleOriginImpl(IContractRealizationData obj);

    public bool RemoveRoleOriginImpl(IContractRealizationData obj);

    public IContractData RealizedContract { get; set; }
}
