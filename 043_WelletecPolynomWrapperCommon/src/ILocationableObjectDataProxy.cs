using System;

using Welletec.Polynom.Engine;
using Welletec.Polynom.Wrapper;


using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
	/// <summary>
	/// Данный класс предоставляет статический доступ к объектам RunTime-модели, специфичным для интерфейса ILocationableObject.
	/// </summary>
	public static class ILocationableObjectDataProxy
	{
		/// <summary>
		/// Each call asks the factory again, because nothing is cached here. The fixed identifier
		/// must match the interface definition in the loaded runtime model.
		/// </summary>
		public static IRunTimeInterface RunTimeInterface() { return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("EBF138AA-1E2C-4FA8-BA46-E8DFC5FF2A02")); }
	}
}
