/*
 * Gets a runtime interface by a fixed identifier and hands out its first member, typed as an
 * attribute.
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
	/// Данный класс предоставляет статический доступ к объектам RunTime-модели, специфичным для интерфейса IAbleToHaveDescription.
	/// </summary>
	public static class IAbleToHaveDescriptionDataProxy
	{
		public static IRunTimeInterface RunTimeInterface() { return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("D0F9BBAE-A746-425E-8790-7E7B3C577115")); }
		/// <summary>
		/// Each read repeats the lookup, and the cast throws InvalidCastException if member 0 is
		/// not an attribute.
		/// </summary>
		public static IRunTimeAttribute AttributeDescription => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0];
	}
}
