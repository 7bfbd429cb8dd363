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
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Storage;
namespace Welletec.Polynom.Wrapper.Tickets
{
public class TicketStructureItemContextStorageData : CoreObject, ITicketStructureItemContextStorageData
{
    #region ================Engine Generated Code================ ef279c7c820b4f1c5cf38324e4c2c92c
    /// <summary>
    /// NEVER USE CONSTRUCTORS TO CREATE A NEW OBJECT! The constructors used only for initialization by manager. Using constructors directly can break the system!
    /// </summary>      
    protected TicketStructureItemContextStorageData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Calculated)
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
        return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(TicketStructureItemContextStorageData));
    }
    /// <summary>
    /// Gets run-time role Container.
    /// </summary>
    /// <returns>Run-time role.</returns>	
    public static IRunTimeRole RoleContainer { get { return (IRunTimeRole)RunTimeClass().AllMembers[0]; } }
    /// <summary>
    /// Gets run-time attribute CanEditBusinessProcess.
    /// </summary>
    /// <returns>Run-time attribute.</returns>	
    public static IRunTimeAttribute AttributeCanEditBusinessProcess { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[1]; } }
    /// <summary>
    /// Gets run-time role ApprovementStages.
    /// </summary>
    /// <returns>Run-time role.</returns>	
    public static IRunTimeRole RoleApprovementStages { get { return (IRunTimeRole)RunTimeClass().AllMembers[2]; } }
    /// <summary>
    /// Gets run-time attribute Id.
    /// </summary>
    /// <returns>Run-time attribute.</returns>	
    public static IRunTimeAttribute AttributeId { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[3]; } }
    /// <summary>
    /// Gets run-time attribute ReverseHierarchy.
    /// </summary>
    /// <returns>Run-time attribute.</returns>	
    public static IRunTimeAttribute AttributeReverseHierarchy { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[4]; } }
    /// <summary>
    /// Gets run-time role Concept.
    /// </summary>
    /// <returns>Run-time role.</returns>	
    public static IRunTimeRole RoleConcept { get { return (IRunTimeRole)RunTimeClass().AllMembers[5]; } }
    /// <summary>
    /// Gets run-time role AppointedConceptData.
    /// </summary>
    /// <returns>Run-time role.</returns>	
    public static IRunTimeRole RoleAppointedConceptData { get { return (IRunTimeRole)RunTimeClass().AllMembers[6]; } }
    /// <summary>
    /// Gets run-time role CustomizedAppointedConcept.
    /// </summary>
    /// <returns>Run-time role.</returns>	
    public static IRunTimeRole RoleCustomizedAppointedConcept { get { return (IRunTimeRole)RunTimeClass().AllMembers[7]; } }
    /// <summary>
    /// Gets run-time role OverlappedAppointedConceptData.
    /// </summary>
    /// <returns>Run-time role.</returns>	
    public static IRunTimeRole RoleOverlappedAppointedConceptData { get { return (IRunTimeRole)RunTimeClass().AllMembers[8]; } }
    /// <summary>
    /// Gets run-time role StructureItem.
    /// </summary>
    /// <returns>Run-time role.</returns>	
    public static IRunTimeRole RoleStructureItem { get { return (IRunTimeRole)RunTimeClass().AllMembers[9]; } }
    /// <summary>
    /// Устанавливает ,нужно ли использовать ContextBP проверку препятствий для текущего бизнес - объекта
    /// </summary>
    public bool CanEditBusinessProcess { get => (bool)GetMemberValue(AttributeCanEditBusinessProcess); set => SetMemberValue(AttributeCanEditBusinessProcess,value); }
    /// <summary>
    /// Перевернуть ли барьер
    /// </summary>
    public bool ReverseHierarchy { get => (bool)GetMemberValue(AttributeReverseHierarchy); set => SetMemberValue(AttributeReverseHierarchy,value); }
    /// <summary>
    /// Идентификатор
    ///<exception cref="System.InvalidOperationException">Value is not set.</exception>
    /// </summary>
    public System.Guid Id { get => (System.Guid)GetMemberValue(AttributeId); set => SetMemberValue(AttributeId,value); }
	/// <summary>
    /// Найденные переопределенные концепты
    /// </summary>
    public ICoreObjectWrapperCollection<IAppointedConceptData> AppointedConceptData{ get => (ICoreObjectWrapperCollection<IAppointedConceptData>)GetMemberValue(RoleAppointedConceptData); }

	/// <summary>
    /// Результирующие стадии
    /// </summary>
    public ICoreObjectWrapperCollection<IApprovementStageData> ApprovementStages{ get => (ICoreObjectWrapperCollection<IApprovementStageData>)GetMemberValue(RoleApprovementStages); }

	/// <summary>
    /// Переопределенные концепты
    /// </summary>
    public ICoreObjectWrapperCollection<IConceptData> Concept{ get => (ICoreObjectWrapperCollection<IConceptData>)GetMemberValue(RoleConcept); }

	///<summary>
    /// Adds/updates wrapped object.
    /// </summary>
    public IAppointedConceptData EnsureRoleConcept(IConceptData obj)
    {
        return (IAppointedConceptData)EnsureByRole(RoleConcept, obj);
    }

    ///<summary>
    /// Gets wrapper-object. If there are many, throws. If none, returns null.
    /// </summary>
    public IAppointedConceptData GetRoleConcept(IConceptData obj)
    {
        return (IAppointedConceptData)GetByRole(RoleConcept, obj);
    }

    ///<summary>
    /// Removes wrapper-object. If there are many, throws. If none, returns false.
    /// </summary>
    public bool RemoveRoleConcept(IConceptData obj)
    {
        var wrapper = (IAppointedConceptData)GetByRole(RoleConcept, obj);
        if (wrapper == null)
            return false;
        wrapper.PrivateDelete();
        return true;
    }

    /// <summary>
	/// Container data
    /// </summary>
	public IAccountableSecurityElementsContainerData Container { get => (IAccountableSecurityElementsContainerData)GetMemberValue(RoleContainer); set => SetMemberValue(RoleContainer,value); }
	/// <summary>
    /// Заменяющие переданный переопределенных концепт в ордере
    /// </summary>
    public ICoreObjectWrapperCollection<IAppointedConceptData> CustomizedAppointedConcept{ get => (ICoreObjectWrapperCollection<IAppointedConceptData>)GetMemberValue(RoleCustomizedAppointedConcept); }

	///<summary>
    /// Adds/updates wrapped object.
    /// </summary>
    public IOverlappedAppointedConceptData EnsureRoleCustomizedAppointedConcept(IAppointedConceptData obj)
    {
        return (IOverlappedAppointedConceptData)EnsureByRole(RoleCustomizedAppointedConcept, obj);
    }

    ///<summary>
    /// Gets wrapper-object. If there are many, throws. If none, returns null.
    /// </summary>
    public IOverlappedAppointedConceptData GetRoleCustomizedAppointedConcept(IAppointedConceptData obj)
    {
        return (IOverlappedAppointedConceptData)GetByRole(RoleCustomizedAppointedConcept, obj);
    }

    ///<summary>
    /// Removes wrapper-object. If there are many, throws. If none, returns false.
    /// </summary>
    public bool RemoveRoleCustomizedAppointedConcept(IAppointedConceptData obj)
    {
        var wrapper = (IOverlappedAppointedConceptData)GetByRole(RoleCustomizedAppointedConcept, obj);
        if (wrapper == null)
            return false;
        wrapper.PrivateDelete();
        return true;
    }


	/// <summary>
    /// Набор переопределенных концептов
    /// </summary>
    public ICoreObjectWrapperCollection<IOverlappedAppointedConceptData> OverlappedAppointedConceptData{ get => (ICoreObjectWrapperCollection<IOverlappedAppointedConceptData>)GetMemberValue(RoleOverlappedAppointedConceptData); }

	/// <summary>
    /// Роль для переопределения структурных элементов в локальном, специфическом для бизнес-объекта контексте
    /// </summary>
    public IStructureItemData StructureItem { get => (IStructureItemData)GetMemberValue(RoleStructureItem); set => SetMemberValue(RoleStructureItem,value); }
    #endregion ================End of Engine Generated Code================
}
}
