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
	/// Прокси для доступа к ролям и атрибутам сущности ITicketStructureItemContextData
	/// </summary>
	public static class ITicketStructureItemContextDataProxy
	{
		/// <summary>
		/// Получить метаданные ITicketStructureItemContextData
		/// </summary>
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("943c82ec-4025-4775-6640-8d64996b8b9e"));
		}

		#region Роли 

		/// <summary>
		/// Получить метаданные роли StructureItem
		/// </summary>
		public static IRunTimeRole RoleStructureItem { get { return (IRunTimeRole)RunTimeInterface().AllMembers[1]; } }

		#endregion
	}
}
