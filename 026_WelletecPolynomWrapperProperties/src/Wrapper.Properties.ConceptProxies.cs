/*
 * Gives named, typed access to members of four runtime interfaces, each found in the engine's
 * runtime model by a fixed Guid. Every property calls its class's RunTimeInterface(), which asks
 * RunTimeModelManagerFactory for the interface. It then takes one entry from AllMembers by
 * position and casts it to IRunTimeAttribute or IRunTimeRole. Nothing is cached, so the lookup and
 * the Guid parse are repeated on every access. The classes share no state and need no set-up order
 * beyond the factory being able to resolve each Guid.
 */
#pragma warning disable
#nullable disable
namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// Exposes positions 15 to 28 of its interface's AllMembers. Lower positions are not reachable
/// through this class.
/// </summary>
public static class IConceptDataProxy
{
    /// <summary>
    /// Parses the Guid literal and asks the factory on every call. Each property below goes through
    /// here, so reading several properties repeats the lookup rather than reusing one result.
    /// </summary>
    public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() => Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(global::System.Guid.Parse("4a5c94ea-ae29-7a71-1d3e-762ddda835c6"));
    /// <summary>
    /// The explicit cast throws InvalidCastException if the member at this position is not an
    /// attribute. An index outside AllMembers fails only when the property is read, not when the
    /// class loads.
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeOptions => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[15];
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeAbsCodeHash => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[16];
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSubConcepts => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[17];
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSuperConcept => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[18];
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleAllSuperConcepts => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[19];
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleAllSubConcepts => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[20];
    /// <summary>
    /// The indices here are deliberately not in declaration order: AllSuperConcepts is at 22 and
    /// AllSubConcepts is at 21. Keep each index with its name if you reorder or add properties,
    /// since positions are not derived from the property order.
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleConceptToConceptData_AllSuperConcepts => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[22];
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleConceptToConceptData_AllSubConcepts => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[21];
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleConceptManager => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[23];
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleConceptAppointing => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[24];
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleAppointedConceptData => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[25];
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleClonedConceptImpls => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[26];
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleStructureSecurity => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[27];
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleStructureConceptSecurityData => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[28];
}
/// <summary>
/// Mixes one attribute and six roles from a single interface, each addressed by a fixed position in
/// AllMembers.
/// </summary>
public static class IContractRealizationDataProxy
{
    public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() => Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(global::System.Guid.Parse("234a59ef-b630-04fe-bb67-159f7979c9bc"));
    /// <summary>
    /// The attribute sits at position 2, between the roles at 0, 1 and 3. Casting position 2 to
    /// IRunTimeRole instead would throw at access time.
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeOptions => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[2];
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleRealizedContract => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[0];
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContractRealizer => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[1];
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleClonedImpl => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[3];
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleOriginImpl => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[4];
    /// <summary>
    /// As with the concept pair above, ClonedImpl here is at 6 and OriginImpl at 5, which is the
    /// reverse of how the properties are listed.
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleConceptClonedImplData_ClonedImpl => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[6];
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleConceptClonedImplData_OriginImpl => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[5];
}
/// <summary>
/// Covers only the first two members of its interface, at positions 0 and 1.
/// </summary>
public static class IConceptManagerDataProxy
{
    public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() => Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(global::System.Guid.Parse("bf1fc0f1-1040-3c5d-9ca7-c910b2260257"));
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleFullTextSources => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[0];
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleRootConcepts => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[1];
}
/// <summary>
/// Lists sub-concepts at 0 and super-concepts at 1, the same relative order as the pair at 21 and
/// 22 in IConceptDataProxy.
/// </summary>
public static class IConceptToConceptDataProxy
{
    public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() => Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(global::System.Guid.Parse("2cc3efec-e8cc-c42a-8a45-70a183ce4172"));
    /// <summary>
    /// A wrong Guid or index fails only when this property is read, because resolution happens at
    /// each access.
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleAllSubConcepts => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[0];
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleAllSuperConcepts => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[1];
}
