using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary>
	/// Автогенерированный интерфейс с dataproxy для объектов
	/// </summary>
	public static class IFavoritesStructureItemFavoriteProxy
	{
		/// <summary>
		/// Получить описание интерфейса времени выполнения
		/// </summary>
		public static IRunTimeInterface RunTimeInterface()
		{
			// Each call looks the runtime interface up again by this fixed identifier; the role
			// properties below call it on every access.
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("78fa8b54-d5dc-348f-ba54-36ace560c0c1"));
		}

		/// <summary>
		/// Получить описание роли
		/// </summary>
		public static IRunTimeRole RoleFavoritesStructureItem => (IRunTimeRole)RunTimeInterface().AllMembers[0];

		/// <summary>
		/// Получить описание роли
		/// </summary>
		public static IRunTimeRole RoleFavorite => (IRunTimeRole)RunTimeInterface().AllMembers[1];

	}
}
