/*
 * Wraps a core-engine link-definition object in typed properties, each of which reads or writes
 * the underlying object through the inherited GetMemberValue, SetMemberValue, GetByRole and
 * EnsureByRole calls. Each call is given a runtime member descriptor. The descriptors come from
 * the static accessors at the end, which fetch the runtime class for this type and pick an entry
 * of AllMembers by fixed position, so those positions must match the member order of that runtime
 * class. Scalar attributes are unboxed from stored objects, collections are exposed without
 * setters, and role links are fetched, ensured or deleted one related object at a time.
 */
using System;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Storage;

namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary>
	/// Определение связи
	/// </summary>
	public class LinkDefinitionData : CatalogedDefinitionData, ILinkDefinitionData, IConceptAppointerData
	{
		/// <summary>
		/// Создает обертку для типизированного доступа к ядерным объектам класса.
		/// </summary>
		/// <param name="objectManager">Менеджер объектов ядра</param>
		/// <param name="cls">Класс, к которому относятся создаваемые объекты</param>
		/// <param name="identifier">Объектный идентификатор оберточного объекта</param>
		/// <param name="storageType">Тип хранения</param>
		/// <param name="state">Жизненный цикл объектов ядра</param>
		protected LinkDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Normal) : 
				base(objectManager, cls, identifier, storageType, state)
		{
		}

		/// <summary>
		/// Класс
		/// </summary>
		public static IRunTimeClass RunTimeClass()
		{
			// The classifier is looked up by CLR type on every call and is not cached here, and
			// every static descriptor accessor below goes through this method.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(LinkDefinitionData));
		}

		public CompatibilityDirection CompatibilityDirection
		{
			get
			{
				// The member is stored as an Int32 and converted to the enum without a range
				// check, so an integer with no named CompatibilityDirection value comes back
				// unchanged; the setter stores the underlying integer.
				return (CompatibilityDirection)(Int32)GetMemberValue(AttributeCompatibilityDirection);
			}
			set
			{
				SetMemberValue(AttributeCompatibilityDirection, (Int32)value);
			}
		}
		public bool UseForFiltering
		{
			get
			{
				// Unboxing to Boolean means a stored null or non-boolean value throws here rather
				// than reading as false.
				return (Boolean)GetMemberValue(AttributeUseForFiltering);
			}
			set
			{
				SetMemberValue(AttributeUseForFiltering, (Boolean)value);
			}
		}
		
		public bool ReverseHierarchy
		{
			get
			{
				return (Boolean)GetMemberValue(AttributeReverseHierarchy);
			}
			set
			{
				SetMemberValue(AttributeReverseHierarchy, (Boolean)value);
			}
		}
        
		/// <summary>
		/// Collection getters only cast the member value and have no setters, so membership changes
		/// go through the role methods or the returned collection.
		/// </summary>
		public ICoreObjectWrapperCollection<IAppointedConceptData> AppointedConceptData
		{
			get
			{
				return (ICoreObjectWrapperCollection<IAppointedConceptData>) GetMemberValue(RoleAppointedConceptData);
			}
		}
		public ICoreObjectWrapperCollection<IComparingConditionDefinitionData> ComparingConditionDefinitions
		{
			get
			{
				return (ICoreObjectWrapperCollection<IComparingConditionDefinitionData>) GetMemberValue(RoleComparingConditionDefinitions);
			}
		}
		public ICoreObjectWrapperCollection<IConceptData> Concept
		{
			get
			{
				return (ICoreObjectWrapperCollection<IConceptData>) GetMemberValue(RoleConcept);
			}
		}
		/// <summary>
		/// Returns the link object for the given concept, typed as IAppointedConceptData, not the
		/// concept itself.
		/// </summary>
		public IAppointedConceptData EnsureRoleConcept(IConceptData obj)
		{
			return (IAppointedConceptData)EnsureByRole(RoleConcept, obj);
		}
		public IAppointedConceptData GetRoleConcept(IConceptData obj)
		{
			return (IAppointedConceptData)GetByRole(RoleConcept, obj);
		}
		/// <summary>
		/// If no link exists for the concept, the method returns false and changes nothing;
		/// otherwise it deletes the link object, not the concept, through PrivateDelete and returns
		/// true.
		/// </summary>
		public bool RemoveRoleConcept(IConceptData obj)
		{
			IAppointedConceptData link = (IAppointedConceptData)GetByRole(RoleConcept, obj);
			if (link == null)
				return false;
			link.PrivateDelete();
			return true;
		}
		public ICoreObjectWrapperCollection<IAppointedConceptData> CustomizedAppointedConcept
		{
			get
			{
				return (ICoreObjectWrapperCollection<IAppointedConceptData>) GetMemberValue(RoleCustomizedAppointedConcept);
			}
		}
		/// <summary>
		/// Follows the same pattern as the concept role, except that the key is an
		/// appointed-concept link and the result is the overlapped link object.
		/// </summary>
		public IOverlappedAppointedConceptData EnsureRoleCustomizedAppointedConcept(IAppointedConceptData obj)
		{
			return (IOverlappedAppointedConceptData)EnsureByRole(RoleCustomizedAppointedConcept, obj);
		}
		public IOverlappedAppointedConceptData GetRoleCustomizedAppointedConcept(IAppointedConceptData obj)
		{
			return (IOverlappedAppointedConceptData)GetByRole(RoleCustomizedAppointedConcept, obj);
		}
		public bool RemoveRoleCustomizedAppointedConcept(IAppointedConceptData obj)
		{
			IOverlappedAppointedConceptData link = (IOverlappedAppointedConceptData)GetByRole(RoleCustomizedAppointedConcept, obj);
			if (link == null)
				return false;
			link.PrivateDelete();
			return true;
		}
		public ICoreObjectWrapperCollection<ILinkDefinitionEndData> LinkDefinitionEnds
		{
			get
			{
				return (ICoreObjectWrapperCollection<ILinkDefinitionEndData>) GetMemberValue(RoleLinkDefinitionEnds);
			}
		}
		public ICoreObjectWrapperCollection<IOverlappedAppointedConceptData> OverlappedAppointedConceptData
		{
			get
			{
				return (ICoreObjectWrapperCollection<IOverlappedAppointedConceptData>) GetMemberValue(RoleOverlappedAppointedConceptData);
			}
		}
		
		/// <summary>
		/// Each descriptor accessor fetches the runtime class again and indexes AllMembers by
		/// position, so reordering members in the runtime class would make these accessors return
		/// the wrong member or fail the cast.
		/// </summary>
		public static IRunTimeAttribute AttributeId 
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[0];
			}
		}
		public static IRunTimeAttribute AttributeAbsoluteCode 
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[1];
			}
		}
		public static IRunTimeRole RolePersistentSubscribers 
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[2];
			}
		}
		public static IRunTimeRole RolePersistentSubscriptionData 
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[3];
			}
		}
		public static IRunTimeAttribute AttributeDescription 
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[4];
			}
		}
		public static IRunTimeRole RoleStringAttributes 
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[5];
			}
		}
		public static IRunTimeRole RoleOwnerNode 
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[6];
			}
		}
		public static IRunTimeAttribute AttributeReverseHierarchy 
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[7];
			}
		}
		/// <summary>
		/// Position 8 is the role used by the Concept collection and by EnsureRoleConcept,
		/// GetRoleConcept and RemoveRoleConcept.
		/// </summary>
		public static IRunTimeRole RoleConcept 
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[8];
			}
		}
		public static IRunTimeRole RoleAppointedConceptData 
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[9];
			}
		}
		public static IRunTimeRole RoleCustomizedAppointedConcept 
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[10];
			}
		}
		public static IRunTimeRole RoleOverlappedAppointedConceptData 
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[11];
			}
		}
		public static IRunTimeAttribute AttributeUseForFiltering 
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[12];
			}
		}
		/// <summary>
		/// Position 13 backs the CompatibilityDirection property; the cast to IRunTimeAttribute
		/// throws if the entry at that position is a role.
		/// </summary>
		public static IRunTimeAttribute AttributeCompatibilityDirection 
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[13];
			}
		}
		public static IRunTimeRole RoleComparingConditionDefinitions 
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[14];
			}
		}
		/// <summary>
		/// Position 15 is the highest index read here, so AllMembers must hold at least 16 entries.
		/// </summary>
		public static IRunTimeRole RoleLinkDefinitionEnds 
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[15];
			}
		}
	}
}
