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
	public static class IFavoritesGroupDataProxy
	{
		/// <summary>
		/// Получить описание интерфейса времени выполнения
		/// </summary>
		public static IRunTimeInterface RunTimeInterface()
		{
			// Looks the runtime interface up by this fixed identifier on every call; this proxy
			// exposes no roles.
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("ea46313e-8f64-d78b-dcd2-39d9011fe938"));
		}

	}
}
