/*
 * Abstract base for record groups that carry an opening time, a closing time and a parent group.
 * Static accessors resolve this class's runtime description and select roles and attributes by
 * position. Instance properties route through GetMemberValue and SetMemberValue with those
 * descriptors. Because the statics are resolved against TimedRecordsGroupData itself, derived
 * classes calling these properties use this class's member list.
 */
#pragma warning disable

using System;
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
	// Класс "Группа записей с временем" (TimedRecordsGroupData)
	public abstract class TimedRecordsGroupData : RecordsGroupData, ITimedRecordsGroupData
	{
		#region Constructors
		
		protected TimedRecordsGroupData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Real) : base(objectManager, cls, identifier, storageType, state)
		{
		}
		
		#endregion

		#region Members

		/// static members
		
		public static IRunTimeClass RunTimeClass()
		{
			// The type is fixed at compile time, so derived objects also get this abstract class's
			// description here.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(TimedRecordsGroupData));
		}
									
		public static IRunTimeRole RoleChildren { 
			get {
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
									
		/// instance members
		
		public System.DateTime ClosingDateTime { 
			get {
				// Unboxing a null stored value throws, so an unset closing time cannot be read
				// back as DateTime.MinValue.
				return (System.DateTime)GetMemberValue(AttributeClosingDateTime);
			}
			set {
				SetMemberValue(AttributeClosingDateTime, value);
			}
		}
			
		public System.DateTime OpeningDateTime { 
			get {
				return (System.DateTime)GetMemberValue(AttributeOpeningDateTime);
			}
			set {
				SetMemberValue(AttributeOpeningDateTime, value);
			}
		}
			
		public IRecordsGroupData Parent { 
			get {
				// This is a reference cast: a null parent comes back as null, while a stored
				// object that does not implement IRecordsGroupData throws.
				return (IRecordsGroupData)GetMemberValue(RoleParent);
			}
			set {
				SetMemberValue(RoleParent, value);
			}
		}
					
		#endregion
	}
}
#pragma warning restore
