using System;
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
public class TicketUnreadStatusTokenData : CoreObject, ITicketUnreadStatusTokenData
{
    #region ================Engine Generated Code================ 0aab4217727262f7cbbce6832b72f3c4
    /// <summary>
    /// NEVER USE CONSTRUCTORS TO CREATE A NEW OBJECT! The constructors used only for initialization by manager. Using constructors directly can break the system!
    /// </summary>      
    protected TicketUnreadStatusTokenData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Calculated)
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
        return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(TicketUnreadStatusTokenData));
    }
    /// <summary>
    /// Gets run-time role UnreadTickets.
    /// </summary>
    /// <returns>Run-time role.</returns>	
    public static IRunTimeRole RoleUnreadTickets { get { return (IRunTimeRole)RunTimeClass().AllMembers[0]; } }
    /// <summary>
    /// Gets run-time role TicketUserOptions.
    /// </summary>
    /// <returns>Run-time role.</returns>	
    public static IRunTimeRole RoleTicketUserOptions { get { return (IRunTimeRole)RunTimeClass().AllMembers[1]; } }
    /// <summary>
    /// Gets or sets TicketUserOptions
    /// </summary>
    public ITicketUserOptionsData TicketUserOptions { get => (ITicketUserOptionsData)GetMemberValue(RoleTicketUserOptions); set => SetMemberValue(RoleTicketUserOptions,value); }
	/// <summary>
    /// Gets or sets UnreadTickets
    ///<exception cref="System.InvalidOperationException">Value is not set.</exception>
    /// </summary>
    public ITicketData UnreadTickets { get => (ITicketData)GetMemberValue(RoleUnreadTickets); set => SetMemberValue(RoleUnreadTickets,value); }
    #endregion ================End of Engine Generated Code================
}
}
