/*
 * Exposes members 1 to 3 of one runtime interface, found by a fixed identifier, as two attribute
 * handles and one role handle. Every property read repeats the lookup.
 */
using System;

using Welletec.Polynom.Engine;
using Welletec.Polynom.Wrapper;


using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
	/// <summary>
	/// Данный класс предоставляет статический доступ к объектам RunTime-модели, специфичным для интерфейса INumerator.
	/// </summary>
	public static class INumeratorDataProxy
	{
		public static IRunTimeInterface RunTimeInterface() { return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("FF5466EB-C431-F0CE-AA3A-C6E70ACA2125")); }
		/// <summary>
		/// Indices start at 1 here, so each handle depends on the interface keeping its member
		/// order.
		/// </summary>
		public static IRunTimeAttribute AttributeNumberTemplate => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1];
		public static IRunTimeAttribute AttributeCounterStartNumber => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[2];
		public static IRunTimeRole RoleNumeratorOwner => (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[3];
	}
}
