using System;

using Welletec.Polynom.Engine;
using Welletec.Polynom.Wrapper;


using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
	/// <summary>
	/// Данный класс предоставляет статический доступ к объектам RunTime-модели, специфичным для интерфейса IStringAttributeOwner.
	/// </summary>
	public static class IStringAttributeOwnerDataProxy
	{
		public static IRunTimeInterface RunTimeInterface() { return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("12B8F248-75FE-45DB-A84E-494CA344E2B0")); }
		/// <summary>
		/// The string attributes role is the first member. The owner side pairs with the attribute
		/// accessor's role at position 4.
		/// </summary>
		public static IRunTimeRole RoleStringAttributes => (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0];
	}
}
