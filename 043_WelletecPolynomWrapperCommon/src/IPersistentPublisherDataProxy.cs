/*
 * Resolves one runtime interface by a fixed identifier and returns its first two members as role
 * handles. Each property calls RunTimeInterface again rather than holding the result.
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
	/// Данный класс предоставляет статический доступ к объектам RunTime-модели, специфичным для интерфейса IPersistentPublisher.
	/// </summary>
	public static class IPersistentPublisherDataProxy
	{
		public static IRunTimeInterface RunTimeInterface() { return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("42DB0770-4773-4292-96A3-BAD5470E5C8F")); }
		/// <summary>
		/// Both casts expect roles at positions 0 and 1, and they throw InvalidCastException if
		/// another member kind sits there.
		/// </summary>
		public static IRunTimeRole RolePersistentSubscribers => (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0];
		public static IRunTimeRole RolePersistentSubscriptionData => (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1];
	}
}
