using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Tools;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Storage;
namespace Welletec.Polynom.Wrapper.Tickets
{
public class TicketUserOptionsData : CoreObject, ITicketUserOptionsData, IAdditionalUserOptionsData
{
    #region ================Engine Generated Code================
    /// <summary>
    /// NEVER USE CONSTRUCTORS TO CREATE A NEW OBJECT! The constructors used only for initialization by manager. Using constructors directly can break the system!
    /// </summary>      
    protected TicketUserOptionsData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Calculated)
        : base(objectManager, cls, identifier, storageType,  state)
    {
    }
    /// <summary>
    /// Deletes the object.
    /// </summary>
    public void Delete()
    {
        PrivateDelete();
    }
    /// <summary>
    /// Provides run-time class (metadata) of current object.
    /// </summary>
    /// <returns>Metadata instance.</returns>
    public static IRunTimeClass RunTimeClass()
    {
        return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(TicketUserOptionsData));
    }
    /// <summary>
    /// Gets run-time role UserOptions.
    /// </summary>
    /// <returns>Run-time role.</returns>	
    public static IRunTimeRole RoleUserOptions { get { return (IRunTimeRole)RunTimeClass().AllMembers[0]; } }
    /// <summary>
    /// Gets run-time role UnreadTickets.
    /// </summary>
    /// <returns>Run-time role.</returns>	
    public static IRunTimeRole RoleUnreadTickets { get { return (IRunTimeRole)RunTimeClass().AllMembers[1]; } }
    /// <summary>
    /// Gets run-time role TicketUnreadStatusTokenData.
    /// </summary>
    /// <returns>Run-time role.</returns>	
    public static IRunTimeRole RoleTicketUnreadStatusTokenData { get { return (IRunTimeRole)RunTimeClass().AllMembers[2]; } }
	/// <summary>
    /// Gets TicketUnreadStatusTokenData
    /// </summary>
    public ICoreObjectWrapperCollection<ITicketUnreadStatusTokenData> TicketUnreadStatusTokenData{ get => (ICoreObjectWrapperCollection<ITicketUnreadStatusTokenData>)GetMemberValue(RoleTicketUnreadStatusTokenData); }

	/// <summary>
    /// Gets UnreadTickets
    /// </summary>
    public ICoreObjectWrapperCollection<ITicketData> UnreadTickets{ get => (ICoreObjectWrapperCollection<ITicketData>)GetMemberValue(RoleUnreadTickets); }

	///<summary>
    /// Adds/updates wrapped object.
    /// </summary>
    public ITicketUnreadStatusTokenData EnsureRoleUnreadTickets(ITicketData obj)
    {
        return (ITicketUnreadStatusTokenData)EnsureByRole(RoleUnreadTickets, obj);
    }

    ///<summary>
    /// Gets wrapper-object. If there are many, throws. If none, returns null.
    /// </summary>
    public ITicketUnreadStatusTokenData GetRoleUnreadTickets(ITicketData obj)
    {
        return (ITicketUnreadStatusTokenData)GetByRole(RoleUnreadTickets, obj);
    }

    ///<summary>
    /// Removes wrapper-object. If there are many, throws. If none, returns false.
    /// </summary>
    public bool RemoveRoleUnreadTickets(ITicketData obj)
    {
        var wrapper = (ITicketUnreadStatusTokenData)GetByRole(RoleUnreadTickets, obj);
        if (wrapper == null)
            return false;
        wrapper.PrivateDelete();
        return true;
    }

    /// <summary>
    /// Gets or sets UserOptions
    /// </summary>
    public IUserOptionsData UserOptions { get => (IUserOptionsData)GetMemberValue(RoleUserOptions); set => SetMemberValue(RoleUserOptions,value); }
    #endregion ================End of Engine Generated Code================
}
}
