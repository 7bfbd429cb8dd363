/*
 * Declares the data contract of a concept, built from many inherited capabilities plus links to
 * other concepts, appointers, cloned implementations, structure security and one concept manager.
 * Most relations appear three ways: a collection of far-end objects, a collection of link objects,
 * and an Ensure/Get/Remove trio keyed by the far-end object whose Ensure and Get return the link
 * interface. The direct hierarchy is held by SuperConcept and SubConcepts, next to the
 * AllSuperConcepts and AllSubConcepts collections.
 */
namespace Welletec.Polynom.Wrapper.Properties;

using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions;

/// <summary>
/// Public interface for 'IConceptData'.
/// </summary>
public interface IConceptData : System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, 
Welletec.Polynom.Wrapper.Common.ILocationableObjectData, Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, IScopeData, 
IOwnerScopeData, Welletec.Polynom.Wrapper.Common.IAbleToHaveNameData, IDefinitionData, 
Welletec.Polynom.Wrapper.Common.IAbleToHaveCodeData, Welletec.Polynom.Wrapper.Common.IAbleToHaveAbsoluteCodeData, 
Welletec.Polynom.Wrapper.Common.IHavingSiblingsData, IContractData, Welletec.Polynom.Wrapper.Common.IPersistentPublisherData, 
Welletec.Polynom.Wrapper.Common.IAbleToHaveDescriptionData, Welletec.Polynom.Wrapper.Common.IStringAttributeOwnerData, 
Welletec.Polynom.Wrapper.Common.Extensions.IAbleToHaveConflictData, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject
{        
    /// <summary>
    /// Integer hash kept beside the absolute-code capability inherited through
    /// IAbleToHaveAbsoluteCodeData; IContractPropertySourceData declares the same settable member.
    /// </summary>
    public int AbsCodeHash { get; set; }

    public ConceptOptions Options { get; set; }

    public ICoreObjectWrapperCollection<IConceptData> AllSubConcepts { get; }

    /// <summary>
    /// Ensure and Get take the far-end concept and return the IConceptToConceptData link, not the
    /// concept; Remove reports its outcome as a bool.
    /// </summary>
    public IConceptToConceptData EnsureRoleAllSubConcepts(IConceptData obj);

    public IConceptToConceptData GetRoleAllSubConcepts(IConceptData obj);

    public bool RemoveRoleAllSubConcepts(IConceptData obj);

    public ICoreObjectWrapperCollection<IConceptData> AllSuperConcepts { get; }

    public IConceptToConceptData EnsureRoleAllSuperConcepts(IConceptData obj);

    public IConceptToConceptData GetRoleAllSuperConcepts(IConceptData obj);

    public bool RemoveRoleAllSuperConcepts(IConceptData obj);

    /// <summary>
    /// Lists the IAppointedConceptData links, the same type that EnsureRoleConceptAppointing and
    /// GetRoleConceptAppointing return.
    /// </summary>
    public ICoreObjectWrapperCollection<IAppointedConceptData> AppointedConceptData { get; }

    public ICoreObjectWrapperCollection<IConceptClonedImplData> ClonedConceptImpls { get; }

    public ICoreObjectWrapperCollection<IConceptAppointerData> ConceptAppointing { get; }

    public IAppointedConceptData EnsureRoleConceptAppointing(IConceptAppointerData obj);

    public IAppointedConceptData GetRoleConceptAppointing(IConceptAppointerData obj);

    public bool RemoveRoleConceptAppointing(IConceptAppointerData obj);

    public IConceptManagerData ConceptManager { get; set; }

    /// <summary>
    /// Both suffixed collections hold IConceptToConceptData links, split by the role this concept
    /// plays; that link type has one AllSubConcepts and one AllSuperConcepts end.
    /// </summary>
    public ICoreObjectWrapperCollection<IConceptToConceptData> ConceptToConceptData_AllSubConcepts { get; }

    public ICoreObjectWrapperCollection<IConceptToConceptData> ConceptToConceptData_AllSuperConcepts { get; }

    public ICoreObjectWrapperCollection<IStructureConceptSecurityData> StructureConceptSecurityData { get; }

    public ICoreObjectWrapperCollection<IStructureSecurityData> StructureSecurity { get; }

    public IStructureConceptSecurityData EnsureRoleStructureSecurity(IStructureSecurityData obj);

    public IStructureConceptSecurityData GetRoleStructureSecurity(IStructureSecurityData obj);

    public bool RemoveRoleStructureSecurity(IStructureSecurityData obj);

    public ICoreObjectWrapperCollection<IConceptData> SubConcepts { get; }

    /// <summary>
    /// A single settable reference, unlike the read-only SubConcepts collection of the same element
    /// type.
    /// </summary>
    public IConceptData SuperConcept { get; set; }
}
