/*
 * Wraps the ticket holder object, a class that carries the IsSingleton stereotype attribute. It
 * exposes two roles read by position from the runtime class: the numerator at index 0 and the
 * collection of all tickets at index 1. Both go through the inherited GetMemberValue and
 * SetMemberValue.
 */
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Tickets
{
    /// <summary>
    ///Держатель тикетов
    ///</summary>
	[Welletec.Polynom.Engine.Metamodel.StandardStereotypes.IsSingleton]
	public class TicketsManagerData : CoreObject, ITicketsManagerData 
	{
		/// <summary>
		///Конструктор CoreObject
		///</summary>
		/// <param name="objectManager">Менеджер объектов</param>		
		/// <param name="cls">Класс объекта</param>		
		/// <param name="identifier">Идентификатор объекта</param>		
		/// <param name="storageType">Тип хранения</param>		
		/// <param name="state">Состояние объекта</param>		
        protected TicketsManagerData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New)
			: base(objectManager, cls, identifier, storageType, state)
		{
		}		
		
		/// <summary>
		/// RunTimeClass свойство 
		/// </summary>
		public static IRunTimeClass RunTimeClass()
		{
			// The lookup is by CLR type and is repeated on every accessor call.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(TicketsManagerData));			
		} 
		
        /// <summary>
        /// Роль для Numerator
        /// </summary>		
        public static IRunTimeRole RoleNumerator
        {
            get
            {
                // Index 0 must be the Numerator role for the Numerator property to read the right
                // member.
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];
            }
        }
		
        /// <summary>Имя роли AllTickets в модели.</summary>
        public const string AllTicketsRTEName = "AllTickets";

        /// <summary>
        /// Роль для AllTickets
        /// </summary>		
        public static IRunTimeRole RoleAllTickets
        {
            get
            {
                // The role is chosen by index 1, not by the AllTicketsRTEName constant. The
                // constant and this position agree only as long as the model keeps AllTickets
                // second.
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];
            }
        }
		
		
        /// <summary>
        /// Коллекция AllTickets
        /// </summary>	
        public ICoreObjectWrapperCollection<ITicketData> AllTickets
        {
            get
            {
                // This is read-only: the collection comes from the AllTickets role, and tickets
                // are added or removed through it rather than by replacing it.
                return (ICoreObjectWrapperCollection<ITicketData>)GetMemberValue(RoleAllTickets);
            }
        }
		
		
        /// <summary>
        /// Нумератор
        /// </summary>		
        public INumeratorData Numerator
        {
            get
            {
                // A related object that does not implement INumeratorData makes this cast throw
                // InvalidCastException.
                return (INumeratorData)GetMemberValue(RoleNumerator);
            }
            set
            {
                SetMemberValue(RoleNumerator, value);
            }
        }
		
	} //TicketsManagerData
}
