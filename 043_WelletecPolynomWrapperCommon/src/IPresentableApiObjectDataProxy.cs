/*
 * Resolves a runtime interface by a fixed identifier and exposes its first two members as
 * attribute handles, repeating the factory lookup on every property read.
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
	/// Данный класс предоставляет статический доступ к объектам RunTime-модели, специфичным для интерфейса IPresentableApiObject.
	/// </summary>
	public static class IPresentableApiObjectDataProxy
	{
		public static IRunTimeInterface RunTimeInterface() { return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("F44FCD3C-3891-491E-9BBC-B6CFB3C238E7")); }
		/// <summary>
		/// Icon code is expected at index 0 and name at index 1. Swapping the member order swaps
		/// the handles, and no error is raised.
		/// </summary>
		public static IRunTimeAttribute AttributeIconCode => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0];
		public static IRunTimeAttribute AttributeName => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1];
	}
}
