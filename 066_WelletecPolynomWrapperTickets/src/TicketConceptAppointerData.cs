/*
 * Stores a ticket concept appointer as a core object whose attributes and roles are read and
 * written through run-time model members. Each member descriptor is looked up by its position in
 * RunTimeClass().AllMembers. Index 0 holds the id, 1 ReverseHierarchy, 2 to 5 the concept and
 * appointed-concept roles, and 6 the tickets manager. These indices must stay in step with the
 * run-time class definition and with the proxy in ITicketConceptAppointerData. Every property
 * getter casts the stored member value to its declared type.
 */
using Welletec.Polynom.Engine.Concurrency.Data;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Properties;
using System;

namespace Welletec.Polynom.Wrapper.Tickets
{
  public class TicketConceptAppointerData: CoreObject, ITicketConceptAppointerData
  {
    /// <summary>
    /// Protected, so instances are built by the core object machinery. By default they are
    /// persistent and start in state None.
    /// </summary>
    protected TicketConceptAppointerData(ICoreObjectManager objectManager, IRunTimeClass cls, Engine.Common.Identificable.CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.None) : base(objectManager, cls, identifier, storageType, state) { }
    /// <summary>
    /// Exposes PrivateDelete as the public delete operation.
    /// </summary>
    public void Delete() { PrivateDelete(); }
    /// <summary>
    /// Resolves the run-time class from this CLR type. The static member accessors below call it on
    /// every access.
    /// </summary>
    public static IRunTimeClass RunTimeClass() { return (IRunTimeClass) RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(TicketConceptAppointerData)); }
    
    public static IRunTimeAttribute AttributeId { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; } }
    public static IRunTimeAttribute AttributeReverseHierarchy { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[1]; } }
    public static IRunTimeRole RoleConcept { get { return (IRunTimeRole)RunTimeClass().AllMembers[2]; } }
    public static IRunTimeRole RoleAppointedConceptData { get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; } }
    public static IRunTimeRole RoleCustomizedAppointedConcept { get { return (IRunTimeRole)RunTimeClass().AllMembers[4]; } }
    public static IRunTimeRole RoleOverlappedAppointedConceptData { get { return (IRunTimeRole)RunTimeClass().AllMembers[5]; } }
    /// <summary>
    /// Must refer to the same role as ITicketConceptAppointerDataProxy.RoleTicketsManager, which
    /// also uses index 6.
    /// </summary>
    public static IRunTimeRole RoleTicketsManager { get { return (IRunTimeRole)RunTimeClass().AllMembers[6]; } }
    
    // attributes

    public bool ReverseHierarchy { get { return (bool)GetMemberValue(AttributeReverseHierarchy); } set { SetMemberValue(AttributeReverseHierarchy, value); } }

    /// <summary>
    /// Stored through the index-0 attribute. TicketConceptAppointer.Id does not read this value.
    /// </summary>
    public Guid Id { get { return (Guid)GetMemberValue(AttributeId); } set { SetMemberValue(AttributeId, value); } }
 
    // roles
    
    public ICoreObjectWrapperCollection<IAppointedConceptData> AppointedConceptData { get { return (ICoreObjectWrapperCollection<IAppointedConceptData>)GetMemberValue(RoleAppointedConceptData); } }

    /// <summary>
    /// Concept and AppointedConceptData are separate roles (indices 2 and 3), although both hold
    /// concept-related objects.
    /// </summary>
    public ICoreObjectWrapperCollection<IConceptData> Concept { get { return (ICoreObjectWrapperCollection<IConceptData>)GetMemberValue(RoleConcept); } }
    
    /// <summary>
    /// Returns the appointed-concept object linking obj to this appointer through the concept role,
    /// cast from whatever EnsureByRole yields.
    /// </summary>
    public IAppointedConceptData EnsureRoleConcept(IConceptData obj) { return (IAppointedConceptData)EnsureByRole(RoleConcept, obj); }
    public IAppointedConceptData GetRoleConcept(IConceptData obj) { return (IAppointedConceptData)GetByRole(RoleConcept, obj); }
    /// <summary>
    /// Returns false, with nothing changed, when obj has no link in the concept role. Otherwise it
    /// deletes the appointed-concept link object and returns true. The concept itself is not
    /// deleted here.
    /// </summary>
    public bool RemoveRoleConcept(IConceptData obj) { var res = (IAppointedConceptData)GetByRole(RoleConcept, obj);  if (res == null) { return false; } res.PrivateDelete(); return true; }

    public ICoreObjectWrapperCollection<IAppointedConceptData> CustomizedAppointedConcept { get { return (ICoreObjectWrapperCollection<IAppointedConceptData>)GetMemberValue(RoleCustomizedAppointedConcept); } }
    
    /// <summary>
    /// Works like the concept-role methods above, but here the key is an appointed concept and the
    /// linked object is an overlapped appointed concept.
    /// </summary>
    public IOverlappedAppointedConceptData EnsureRoleCustomizedAppointedConcept(IAppointedConceptData obj) { return (IOverlappedAppointedConceptData)EnsureByRole(RoleCustomizedAppointedConcept, obj); }
    public IOverlappedAppointedConceptData GetRoleCustomizedAppointedConcept(IAppointedConceptData obj) { return (IOverlappedAppointedConceptData)GetByRole(RoleCustomizedAppointedConcept, obj); }
    /// <summary>
    /// Returns false if no overlapped entry exists for obj; otherwise it deletes that entry and
    /// returns true.
    /// </summary>
    public bool RemoveRoleCustomizedAppointedConcept(IAppointedConceptData obj) { var res = (IOverlappedAppointedConceptData)GetByRole(RoleCustomizedAppointedConcept, obj);  if (res == null) { return false; } res.PrivateDelete(); return true; }

    public ICoreObjectWrapperCollection<IOverlappedAppointedConceptData> OverlappedAppointedConceptData { get { return (ICoreObjectWrapperCollection<IOverlappedAppointedConceptData>)GetMemberValue(RoleOverlappedAppointedConceptData); } }

    /// <summary>
    /// TicketConceptAppointer reads this role for its manager wrapper and for the access right
    /// returned by CalculateRight.
    /// </summary>
    public ITicketsManagerData TicketsManager { get { return (ITicketsManagerData)GetMemberValue(RoleTicketsManager); } set { SetMemberValue(RoleTicketsManager, value); } }

  }
}
