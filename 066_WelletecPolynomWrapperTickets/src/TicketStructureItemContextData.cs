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
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Storage;
namespace Welletec.Polynom.Wrapper.Tickets
{
public class TicketStructureItemContextData : CoreObject, ITicketStructureItemContextData
{
    #region ================Engine Generated Code================ 99840c86445d80dbf1f2f6b2e9eb7916
    /// <summary>
    /// NEVER USE CONSTRUCTORS TO CREATE A NEW OBJECT! The constructors used only for initialization by manager. Using constructors directly can break the system!
    /// </summary>      
    protected TicketStructureItemContextData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Calculated)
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
        return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(TicketStructureItemContextData));
    }
    /// <summary>
    /// Gets run-time role BusinessProcess.
    /// </summary>
    /// <returns>Run-time role.</returns>	
    public static IRunTimeRole RoleBusinessProcess { get { return (IRunTimeRole)RunTimeClass().AllMembers[0]; } }
    /// <summary>
    /// Gets run-time role StructureItem.
    /// </summary>
    /// <returns>Run-time role.</returns>	
    public static IRunTimeRole RoleStructureItem { get { return (IRunTimeRole)RunTimeClass().AllMembers[1]; } }
    /// <summary>
    /// Сущность (определение) бизнес - процесса
    /// </summary>
    public IBusinessProcessData BusinessProcess { get => (IBusinessProcessData)GetMemberValue(RoleBusinessProcess); set => SetMemberValue(RoleBusinessProcess,value); }
    /// <summary>
    /// Роль для переопределения структурных элементов в локальном, специфическом для бизнес-объекта контексте
    /// </summary>
    public IStructureItemData StructureItem { get => (IStructureItemData)GetMemberValue(RoleStructureItem); set => SetMemberValue(RoleStructureItem,value); }
    #endregion ================End of Engine Generated Code================
}
}
