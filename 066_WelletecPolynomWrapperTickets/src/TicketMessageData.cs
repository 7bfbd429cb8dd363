/*
 * Wraps a stored ticket message object, a CoreObject whose values are read and written through
 * runtime-model member descriptors rather than fields. Static accessors resolve the class's
 * runtime classifier by CLR type and pick members from AllMembers by fixed position. Instance
 * properties pass these descriptors to the inherited GetMemberValue and SetMemberValue and convert
 * the returned object to the CLR type. The descriptors are looked up again on every access, so
 * each property read costs a classifier lookup plus an index.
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
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Tickets
{
    /// <summary>
    ///Сообщение тикета
    ///</summary>
	public class TicketMessageData : CoreObject, ITicketMessageData 
	{
		/// <summary>
		///Конструктор CoreObject
		///</summary>
		/// <param name="objectManager">Менеджер объектов</param>		
		/// <param name="cls">Класс объекта</param>		
		/// <param name="identifier">Идентификатор объекта</param>		
		/// <param name="storageType">Тип хранения</param>		
		/// <param name="state">Состояние объекта</param>		
		protected TicketMessageData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New)
			: base(objectManager, cls, identifier, storageType, state)
		{
		}		
		
		/// <summary>
		/// Процедура для операции Удалить
		/// </summary>
        public void Delete()
        {
			// Deletion is left entirely to the inherited PrivateDelete, and this class adds no
			// checks or cleanup of its own.
			PrivateDelete();
        }
		
		/// <summary>
		/// RunTimeClass свойство 
		/// </summary>
		public static IRunTimeClass RunTimeClass()
		{
			// The classifier is keyed by this CLR type, so a subclass that calls this static
			// method still gets the TicketMessageData classifier.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(TicketMessageData));			
		} 
		
        /// <summary>
        /// Роль для Messages
        /// </summary>		
        public static IRunTimeRole RoleMessages
        {
            get
            {
                // Member order in the runtime class is Messages, Body, DateOfCreation, IsEdited,
                // MessageType, Header, Owner, Author at indexes 0 to 7, and every accessor below
                // depends on it.
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];
            }
        }
		
        /// <summary>
        /// Атрибут для Body
        /// </summary>		
        public static IRunTimeAttribute AttributeBody
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];
            }
        }
		
        /// <summary>
        /// Атрибут для DateOfCreation
        /// </summary>		
        public static IRunTimeAttribute AttributeDateOfCreation
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];
            }
        }
		
        /// <summary>
        /// Атрибут для IsEdited
        /// </summary>		
        public static IRunTimeAttribute AttributeIsEdited
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[3];
            }
        }
		
        /// <summary>
        /// Атрибут для MessageType
        /// </summary>		
        public static IRunTimeAttribute AttributeMessageType
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[4];
            }
        }
		
        /// <summary>
        /// Атрибут для Header
        /// </summary>		
        public static IRunTimeAttribute AttributeHeader
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[5];
            }
        }
		
        /// <summary>
        /// Роль для Owner
        /// </summary>		
        public static IRunTimeRole RoleOwner
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[6];
            }
        }
		
        /// <summary>
        /// Роль для Author
        /// </summary>		
        public static IRunTimeRole RoleAuthor
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[7];
            }
        }
		
        /// <summary>
        /// Текст сообщения
        /// </summary>		
        public string Body
        {
            get
            {
                // A null stored value passes through as a null string, while any non-string value
                // makes this cast throw InvalidCastException.
                return (string)GetMemberValue(AttributeBody);
            }
            set
            {
                SetMemberValue(AttributeBody, value);
            }
        }
		
        /// <summary>
        /// Дата создания
        /// </summary>		
        public DateTime DateOfCreation
        {
            get
            {
                // Unboxing to DateTime throws NullReferenceException if no value is stored, and
                // InvalidCastException if the stored object is not a boxed DateTime.
                return (DateTime)GetMemberValue(AttributeDateOfCreation);
            }
            set
            {
                SetMemberValue(AttributeDateOfCreation, value);
            }
        }
		
        /// <summary>
        /// Заголовок
        /// </summary>		
        public string Header
        {
            get
            {
                return (string)GetMemberValue(AttributeHeader);
            }
            set
            {
                SetMemberValue(AttributeHeader, value);
            }
        }
		
        /// <summary>
        /// Признак редактирования
        /// </summary>		
        public bool IsEdited
        {
            get
            {
                // The same unboxing rule as DateOfCreation applies: the stored object must be a
                // boxed bool, never null.
                return (bool)GetMemberValue(AttributeIsEdited);
            }
            set
            {
                SetMemberValue(AttributeIsEdited, value);
            }
        }
		
        /// <summary>
        /// Тип сообщения
        /// </summary>		
        public TicketMessageType MessageType
        {
            get
            {
                // The value is stored as a plain int, unboxed as int and then converted to the
                // enum. The conversion does not check range, so a stored 9 with no matching
                // TicketMessageType name still comes back as (TicketMessageType)9.
                return (TicketMessageType)(int)GetMemberValue(AttributeMessageType);
            }
            set
            {
                // Storing the underlying int keeps the saved form matching what the getter
                // unboxes.
                SetMemberValue(AttributeMessageType, (int)value);
            }
        }
		
		
        /// <summary>
        /// Автор
        /// </summary>		
        public IUserData Author
        {
            get
            {
                // Author is a role, so the value read back is the related user object, cast to
                // IUserData.
                return (IUserData)GetMemberValue(RoleAuthor);
            }
            set
            {
                SetMemberValue(RoleAuthor, value);
            }
        }
		
		
        /// <summary>
        /// Коллекция Messages
        /// </summary>	
        public ICoreObjectWrapperCollection<ITicketMessageData> Messages
        {
            get
            {
                // There is no setter: the collection object comes from the Messages role, and its
                // contents are changed through it.
                return (ICoreObjectWrapperCollection<ITicketMessageData>)GetMemberValue(RoleMessages);
            }
        }
		
		
        /// <summary>
        /// Владелец
        /// </summary>		
        public ITicketMessagesOwnerData Owner
        {
            get
            {
                // The related object must implement ITicketMessagesOwnerData, or this cast throws
                // InvalidCastException.
                return (ITicketMessagesOwnerData)GetMemberValue(RoleOwner);
            }
            set
            {
                SetMemberValue(RoleOwner, value);
            }
        }
		
	} //TicketMessageData
}
