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
	public static class IAbleToBeFavoriteDataProxy
	{
		/// <summary>
		/// Получить описание интерфейса времени выполнения
		/// </summary>
		public static IRunTimeInterface RunTimeInterface()
		{
			// Each call looks the runtime interface up again by this fixed identifier; the role
			// properties below call it on every access.
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("d6a7d884-2b26-45b9-8a45-a593d5cee520"));
		}

		/// <summary>
		/// Получить описание роли
		/// </summary>
		public static IRunTimeRole RoleFavoritesStructureItem => (IRunTimeRole)RunTimeInterface().AllMembers[0];
	
		/// <summary>
		/// Получить описание роли
		/// </summary>
		public static IRunTimeRole RoleFavoritesStructureItemFavorite => (IRunTimeRole)RunTimeInterface().AllMembers[1];
	
	}
}
