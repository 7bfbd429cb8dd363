using System;

using Welletec.Polynom.Engine;
using Welletec.Polynom.Wrapper;


using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
	/// <summary>
	/// Данный класс предоставляет статический доступ к объектам RunTime-модели, специфичным для интерфейса INumeratorOwner.
	/// </summary>
	public static class INumeratorOwnerDataProxy
	{
		public static IRunTimeInterface RunTimeInterface() { return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("64A84B9E-71DC-4113-AA3B-2618E6F768AD")); }
		/// <summary>
		/// The numerator role is read by position 0 on every access. A non-role member at that
		/// position makes the cast throw InvalidCastException.
		/// </summary>
		public static IRunTimeRole RoleNumerator => (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0];
	}
}
