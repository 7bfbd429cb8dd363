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
	public static class IFavoritesCatalogDataProxy
	{
		/// <summary>
		/// Получить описание интерфейса времени выполнения
		/// </summary>
		public static IRunTimeInterface RunTimeInterface()
		{
			// Looks the runtime interface up by this fixed identifier on every call; this proxy
			// exposes no roles.
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("8d652b91-1deb-9c17-355c-b510382c1fd4"));
		}

	}
}
