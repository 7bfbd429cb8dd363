/*
 * Typed wrapper for a session record group, adding session details to the timed group it derives
 * from. Static accessors fetch the runtime class for this exact type and pick members by index:
 * positions 0 to 4 repeat the layout declared in TimedRecordsGroupData, and 5 to 9 are the session
 * attributes. These statics hide the base class's statics of the same name, so inherited
 * properties such as OpeningDateTime still resolve against TimedRecordsGroupData's runtime class.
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
using Welletec.Polynom.Wrapper.Properties;

namespace Welletec.Polynom.Wrapper.EventLogRecords
{
	// Класс "Группа записей сессии" (SessionRecordsGroupData)
	public class SessionRecordsGroupData : TimedRecordsGroupData, ISessionRecordsGroupData
	{
		#region Constructors
		
		protected SessionRecordsGroupData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Real) : base(objectManager, cls, identifier, storageType, state)
		{
		}
		
		#endregion

		#region Members

		/// static members
		
		public static IRunTimeClass RunTimeClass()
		{
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(SessionRecordsGroupData));
		}
									
		public static IRunTimeRole RoleChildren { 
			get {
				// Indices 0 to 4 match those in TimedRecordsGroupData, so reordering the shared
				// members in the model affects both classes.
				return (IRunTimeRole)RunTimeClass().AllMembers[0]; // "Дочерние группы записей"
			} 
		}
					
		public static IRunTimeRole RoleEventRecords { 
			get {
				return (IRunTimeRole)RunTimeClass().AllMembers[1]; // "Записи в журнале событий"
			} 
		}
					
		public static IRunTimeAttribute AttributeOpeningDateTime { 
			get {
				return (IRunTimeAttribute)RunTimeClass().AllMembers[2]; // "Время открытия"
			} 
		}
					
		public static IRunTimeAttribute AttributeClosingDateTime { 
			get {
				return (IRunTimeAttribute)RunTimeClass().AllMembers[3]; // "Время закрытия"
			} 
		}
					
		public static IRunTimeRole RoleParent { 
			get {
				return (IRunTimeRole)RunTimeClass().AllMembers[4]; // "Родительская группа записей"
			} 
		}
					
		public static IRunTimeAttribute AttributeSessionResult { 
			get {
				// Index 5 is the first member specific to sessions; the attribute holds an int,
				// which SessionResult converts to and from the enum.
				return (IRunTimeAttribute)RunTimeClass().AllMembers[5]; // Результат сессии
			} 
		}
					
		public static IRunTimeAttribute AttributeCurrentUserId { 
			get {
				return (IRunTimeAttribute)RunTimeClass().AllMembers[6]; // Идентификатор подключения пользователя
			} 
		}
					
		public static IRunTimeAttribute AttributeSessionId { 
			get {
				return (IRunTimeAttribute)RunTimeClass().AllMembers[7]; // Идентификатор сессии
			} 
		}
					
		public static IRunTimeAttribute AttributeModuleName { 
			get {
				return (IRunTimeAttribute)RunTimeClass().AllMembers[8]; // Имя программы
			} 
		}
					
		public static IRunTimeAttribute AttributeMachineName { 
			get {
				return (IRunTimeAttribute)RunTimeClass().AllMembers[9]; // Название рабочей станции
			} 
		}
									
		/// instance members
		
		public int CurrentUserId { 
			get {
				// A stored null throws NullReferenceException when unboxed to int rather than
				// giving zero.
				return (int)GetMemberValue(AttributeCurrentUserId);
			}
			set {
				SetMemberValue(AttributeCurrentUserId, value);
			}
		}
			
		public string MachineName { 
			get {
				return (string)GetMemberValue(AttributeMachineName);
			}
			set {
				SetMemberValue(AttributeMachineName, value);
			}
		}
			
		public string ModuleName { 
			get {
				return (string)GetMemberValue(AttributeModuleName);
			}
			set {
				SetMemberValue(AttributeModuleName, value);
			}
		}
			
		public int SessionId { 
			get {
				return (int)GetMemberValue(AttributeSessionId);
			}
			set {
				SetMemberValue(AttributeSessionId, value);
			}
		}
			
		public SessionResultTypes SessionResult { 
			get {
				// The value is stored as an int and reinterpreted through uint, so in an unchecked
				// context a stored -1 becomes 4294967295 and is then cast to SessionResultTypes,
				// even if no named value matches.
				return (SessionResultTypes)(uint)(int)GetMemberValue(AttributeSessionResult);
			}
			set {
				// This is the reverse path: the enum goes to uint, then to int. Values above
				// int.MaxValue wrap to negatives when unchecked, and reading them back restores
				// the original.
				SetMemberValue(AttributeSessionResult, (int)(uint)value);
			}
		}
					
		#endregion
	}
}
#pragma warning restore
