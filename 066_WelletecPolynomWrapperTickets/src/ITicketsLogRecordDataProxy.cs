/*
 * Gives typed access to the members of the tickets log record interface, which the runtime model
 * finds by a fixed GUID. Every accessor resolves the interface again through RunTimeInterface and
 * reads AllMembers by index. Three attributes sit at positions 0 to 2, then two roles at 3 and 4.
 * TicketsLogRecordData indexes its own classifier with the same positions.
 */
using System;

using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Common.Interfaces;

namespace Welletec.Polynom.Wrapper.Tickets
{
    /// <summary>
    ///Запись в журнале тикетов по категории
    ///</summary>
	public static class ITicketsLogRecordDataProxy 
	{
		/// <summary>
		///Функция возвращает RunTimeInterface
		///</summary>
		public static IRunTimeInterface RunTimeInterface()
		{
			// Returns null instead of throwing when the lookup gives something that is not an
			// IRunTimeInterface.
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("47b86fcc-8671-9fab-36fe-617e1892d3f5")) as IRunTimeInterface;
		}
		
		
        /// <summary>
        ///Атрибут для TicketName
        /// </summary>		
        public static IRunTimeAttribute AttributeTicketName
        {
            get
            {
                // Position 0 must hold an attribute: a role there makes this hard cast throw
                // InvalidCastException rather than return null.
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0];
            }
        } // AttributeTicketName
		
        /// <summary>
        ///Атрибут для TicketNumber
        /// </summary>		
        public static IRunTimeAttribute AttributeTicketNumber
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1];
            }
        } // AttributeTicketNumber
		
        /// <summary>
        ///Атрибут для TicketDateOfCompletion
        /// </summary>		
        public static IRunTimeAttribute AttributeTicketDateOfCompletion
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[2];
            }
        } // AttributeTicketDateOfCompletion
		
        /// <summary>
        ///Роль для Log
        /// </summary>		
        public static IRunTimeRole RoleLog
        {
            get
            {
                // From index 3 on the members are roles, so the casts switch to IRunTimeRole.
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[3];
            }
        } // RoleLog
		
        /// <summary>
        ///Роль для Ticket
        /// </summary>		
        public static IRunTimeRole RoleTicket
        {
            get
            {
                // Index 4 is the last member this proxy reads.
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[4];
            }
        } // RoleTicket
		
	} //ITicketsLogRecordDataProxy
}
