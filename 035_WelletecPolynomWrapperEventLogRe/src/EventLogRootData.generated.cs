/*
 * Wraps the event-log root record group as a typed object. Static accessors resolve this class's
 * runtime model description and pick roles and attributes out of it by position. Instance
 * properties read and write three settings through GetMemberValue and SetMemberValue using those
 * descriptors. Every property call goes back to the runtime model, so the model's member order
 * must match the indices used here.
 */
#pragma warning disable

using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.EventLogRecords;

namespace Welletec.Polynom.Wrapper.EventLogRecords
{
	// Класс "Корневая группа записей" (EventLogRootData)
	/// <summary>
	/// Регистрационные записи (вспомогательный класс)
	/// </summary>
	[Welletec.Polynom.Engine.Metamodel.StandardStereotypes.IsSingleton()]
	public class EventLogRootData : RecordsGroupData, IEventLogRootData
	{
		#region Constructors
		
		/// <summary>
		/// Passes all arguments through unchanged; when storage type and state are omitted, the
		/// object is created as persistent and real.
		/// </summary>
		protected EventLogRootData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Real) : base(objectManager, cls, identifier, storageType, state)
		{
		}
		
		#endregion

		#region Members

		/// static members
		
		public static IRunTimeClass RunTimeClass()
		{
			// Resolved through the factory on each call rather than held in a field, and every
			// static accessor below starts from here.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(EventLogRootData));
		}
									
		public static IRunTimeRole RoleChildren { 
			get {
				// Position 0 in AllMembers; if the model lists its members in a different order,
				// the cast to IRunTimeRole throws or returns the wrong member.
				return (IRunTimeRole)RunTimeClass().AllMembers[0]; // "Дочерние группы записей"
			} 
		}
					
		public static IRunTimeRole RoleEventRecords { 
			get {
				return (IRunTimeRole)RunTimeClass().AllMembers[1]; // "Записи в журнале событий"
			} 
		}
					
		public static IRunTimeAttribute AttributeIsEventLogEnabledGlobal { 
			get {
				return (IRunTimeAttribute)RunTimeClass().AllMembers[2]; // "Регистрировать ли события"
			} 
		}
					
		public static IRunTimeAttribute AttributeAutoClear { 
			get {
				return (IRunTimeAttribute)RunTimeClass().AllMembers[3]; // Очищать по сроку давности записей
			} 
		}
					
		public static IRunTimeAttribute AttributeHistoryStorageTimeInDays { 
			get {
				return (IRunTimeAttribute)RunTimeClass().AllMembers[4]; // Срок давности записей
			} 
		}
									
		/// instance members
		
		public bool AutoClear { 
			get {
				// This is an unboxing cast, so a null or non-bool stored value throws instead of
				// yielding false.
				return (bool)GetMemberValue(AttributeAutoClear);
			}
			set {
				SetMemberValue(AttributeAutoClear, value);
			}
		}
			
		public int HistoryStorageTimeInDays { 
			get {
				return (int)GetMemberValue(AttributeHistoryStorageTimeInDays);
			}
			set {
				SetMemberValue(AttributeHistoryStorageTimeInDays, value);
			}
		}
			
		public bool IsEventLogEnabledGlobal { 
			get {
				return (bool)GetMemberValue(AttributeIsEventLogEnabledGlobal);
			}
			set {
				SetMemberValue(AttributeIsEventLogEnabledGlobal, value);
			}
		}
					
		#endregion
	}
}
#pragma warning restore
