using System;

using Welletec.Polynom.Engine;
using Welletec.Polynom.Wrapper;


using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
	/// <summary>
	/// Данный класс предоставляет статический доступ к объектам RunTime-модели, специфичным для интерфейса IAbleToHaveId.
	/// </summary>
	public static class IAbleToHaveIdDataProxy
	{
		public static IRunTimeInterface RunTimeInterface() { return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("767A6B04-F692-4BAC-AA65-2DBE948AA476")); }
		/// <summary>
		/// Position 0 of AllMembers must be the Id attribute. If the model's member order changes,
		/// this cast throws or returns the wrong member.
		/// </summary>
		public static IRunTimeAttribute AttributeId => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0];
	}
}
