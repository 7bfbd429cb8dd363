/*
 * Wraps one stored record of a tickets log. The ticket name, number and completion date are kept
 * as attributes, and roles link the record to its log and to the ticket. Static accessors take the
 * runtime class by CLR type and pick members from AllMembers by position, with attributes at 0 to
 * 2 and roles at 3 and 4. Instance properties hand those descriptors to the inherited
 * GetMemberValue and SetMemberValue, so values are not held in fields of this class.
 */
using System;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;

namespace Welletec.Polynom.Wrapper.Tickets
{
    /// <summary>
    ///Запись в журнале тикетов по категории
    ///</summary>
	public class TicketsLogRecordData : CoreObject, ITicketsLogRecordData 
	{
		/// <summary>
		///Конструктор CoreObject
		///</summary>
		/// <param name="objectManager">Менеджер объектов</param>		
		/// <param name="cls">Класс объекта</param>		
		/// <param name="identifier">Идентификатор объекта</param>		
		/// <param name="storageType">Тип хранения</param>		
		/// <param name="state">Состояние объекта</param>		
		protected TicketsLogRecordData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New)
			: base(objectManager, cls, identifier, storageType, state)
		{
		}		
		
		/// <summary>
		/// Процедура для операции Удалить
		/// </summary>
        public void Delete()
        {
			// Removal goes through the inherited PrivateDelete with no extra steps here.
			PrivateDelete();
        }
		
		/// <summary>
		/// RunTimeClass свойство 
		/// </summary>
		public static IRunTimeClass RunTimeClass()
		{
			// This is resolved again on every call, and each member accessor below triggers this
			// lookup.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(TicketsLogRecordData));			
		} 
		
        /// <summary>
        /// Атрибут для TicketName
        /// </summary>		
        public static IRunTimeAttribute AttributeTicketName
        {
            get
            {
                // Index 0 must be an attribute. Reordering members in the model either returns a
                // different attribute here or throws InvalidCastException if a role lands at this
                // position.
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];
            }
        }
		
        /// <summary>
        /// Атрибут для TicketNumber
        /// </summary>		
        public static IRunTimeAttribute AttributeTicketNumber
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];
            }
        }
		
        /// <summary>
        /// Атрибут для TicketDateOfCompletion
        /// </summary>		
        public static IRunTimeAttribute AttributeTicketDateOfCompletion
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];
            }
        }
		
        /// <summary>
        /// Роль для Log
        /// </summary>		
        public static IRunTimeRole RoleLog
        {
            get
            {
                // Roles start at index 3, after the three attributes.
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[3];
            }
        }
		
        /// <summary>
        /// Роль для Ticket
        /// </summary>		
        public static IRunTimeRole RoleTicket
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[4];
            }
        }
		
        /// <summary>
        /// Дата завершения тикета
        /// </summary>		
        public DateTime TicketDateOfCompletion
        {
            get
            {
                // Unboxing requires a stored boxed DateTime, so a record with no completion date
                // stored makes this throw NullReferenceException instead of returning a default.
                return (DateTime)GetMemberValue(AttributeTicketDateOfCompletion);
            }
            set
            {
                SetMemberValue(AttributeTicketDateOfCompletion, value);
            }
        }
		
        /// <summary>
        /// Имя тикета
        /// </summary>		
        public string TicketName
        {
            get
            {
                // A null stored value is returned as a null string.
                return (string)GetMemberValue(AttributeTicketName);
            }
            set
            {
                SetMemberValue(AttributeTicketName, value);
            }
        }
		
        /// <summary>
        /// Номер тикета
        /// </summary>		
        public string TicketNumber
        {
            get
            {
                // The number is stored and returned as a string, so no numeric parsing happens
                // here.
                return (string)GetMemberValue(AttributeTicketNumber);
            }
            set
            {
                SetMemberValue(AttributeTicketNumber, value);
            }
        }
		
		
        /// <summary>
        /// Журнал
        /// </summary>		
        public ITicketsLogData Log
        {
            get
            {
                // A related object that does not implement ITicketsLogData makes this cast throw
                // InvalidCastException, and a null relation comes back as null.
                return (ITicketsLogData)GetMemberValue(RoleLog);
            }
            set
            {
                SetMemberValue(RoleLog, value);
            }
        }
		
		
        /// <summary>
        /// Тикет
        /// </summary>		
        public ITicketData Ticket
        {
            get
            {
                // This follows the same pattern as Log, through the role at index 4.
                return (ITicketData)GetMemberValue(RoleTicket);
            }
            set
            {
                SetMemberValue(RoleTicket, value);
            }
        }
		
	} //TicketsLogRecordData
}
