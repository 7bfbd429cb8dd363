using System;

using Welletec.Polynom.Engine;
using Welletec.Polynom.Wrapper;


using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
	/// <summary>
	/// Данный класс предоставляет статический доступ к объектам RunTime-модели, специфичным для интерфейса IAbleToHaveName.
	/// </summary>
	public static class IAbleToHaveNameDataProxy
	{
		public static IRunTimeInterface RunTimeInterface() { return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("3974FDF2-B8D5-4DBF-AE38-0315079560CC")); }
		/// <summary>
		/// The name is the only member this accessor reads, at position 0. An empty member list
		/// makes the index throw.
		/// </summary>
		public static IRunTimeAttribute AttributeName => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0];
	}
}
