/*
 * Resolves a runtime interface by a fixed identifier and exposes its members 0 and 1 as role
 * handles. Nothing is cached, so every read goes back to the factory.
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
	/// Данный класс предоставляет статический доступ к объектам RunTime-модели, специфичным для интерфейса IPersistentSubscriptionData.
	/// </summary>
	public static class IPersistentSubscriptionDataProxy
	{
		public static IRunTimeInterface RunTimeInterface() { return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("5583FBE6-8734-D5C6-AC24-9A755DF9D6EE")); }
		/// <summary>
		/// The cast to IRunTimeRole throws InvalidCastException if the member at that index is not
		/// a role.
		/// </summary>
		public static IRunTimeRole RolePersistentPublishers => (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0];
		public static IRunTimeRole RolePersistentSubscribers => (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1];
	}
}
