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
	/// <summary>
	/// Прокси для доступа к ролям и атрибутам сущности ITicketStructureItemContextStorageData
	/// </summary>
	public static class ITicketStructureItemContextStorageDataProxy
	{
		/// <summary>
		/// Получить метаданные ITicketStructureItemContextStorageData
		/// </summary>
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("e130db2e-91d5-458a-73fa-d970068cb25b"));
		}

		#region Роли 

		/// <summary>
		/// Получить метаданные роли StructureItem
		/// </summary>
		public static IRunTimeRole RoleStructureItem { get { return (IRunTimeRole)RunTimeInterface().AllMembers[9]; } }

		#endregion
	}
}
