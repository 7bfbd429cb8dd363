using System;

using Welletec.Polynom.Engine;
using Welletec.Polynom.Wrapper;


using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
	/// <summary>
	/// Данный класс предоставляет статический доступ к объектам RunTime-модели, специфичным для интерфейса IAbleToHaveIcon.
	/// </summary>
	public static class IAbleToHaveIconDataProxy
	{
		public static IRunTimeInterface RunTimeInterface() { return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("2CF83E18-22C6-4799-8F85-EDCB91620830")); }
		/// <summary>
		/// The icon code attribute must occupy position 0. A role at that position makes the cast
		/// throw.
		/// </summary>
		public static IRunTimeAttribute AttributeIconCode => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0];
	}
}
