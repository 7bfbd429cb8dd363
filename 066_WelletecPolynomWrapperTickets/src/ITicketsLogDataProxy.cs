/*
 * Exposes the runtime-model members of the tickets log interface as typed role accessors, with the
 * interface found by a fixed GUID. RoleRecords and RoleClassificationItem each call
 * RunTimeInterface again and pick a member by position. Nothing is cached, and the order of
 * AllMembers in the model decides which role is returned.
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
    ///Журнал тикетов по категории
    ///</summary>
	public static class ITicketsLogDataProxy 
	{
		/// <summary>
		///Функция возвращает RunTimeInterface
		///</summary>
		public static IRunTimeInterface RunTimeInterface()
		{
			// The as cast turns a result of any other type into null, and the getters below would
			// then throw NullReferenceException when reading AllMembers.
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("1c835870-6877-3c68-ce20-02d1b56fca10")) as IRunTimeInterface;
		}
		
		
        /// <summary>
        ///Роль для Records
        /// </summary>		
        public static IRunTimeRole RoleRecords
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0];
            }
        } // RoleRecords
		
        /// <summary>
        /// Роль для ClassificationItem
        /// </summary>		
        public static IRunTimeRole RoleClassificationItem
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1];
            }
        }
		
		
	} //ITicketsLogDataProxy
}
