/*
 * Gives role handles for the first two members of a runtime interface resolved by a fixed
 * identifier, with a fresh factory lookup on each read.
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
	/// Данный класс предоставляет статический доступ к объектам RunTime-модели, специфичным для интерфейса IPersistentSubscriber.
	/// </summary>
	public static class IPersistentSubscriberDataProxy
	{
		public static IRunTimeInterface RunTimeInterface() { return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("EF39CA42-EBC5-4E66-8969-6C19D7FE0C63")); }
		/// <summary>
		/// Positions 0 and 1 must hold roles. Reordering the interface members changes which role
		/// each property returns, and no error is raised.
		/// </summary>
		public static IRunTimeRole RolePersistentPublishers => (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0];
		public static IRunTimeRole RolePersistentSubscriptionData => (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1];
	}
}
