/*
 * Shared identity for concurrency items and their manager: a Guid plus session info.
 */
using System;
using Welletec.Polynom.Engine.Concurrency.Session;

namespace Welletec.Polynom.Engine.Concurrency.Interfaces
{
	public interface IAbleToUpdateConcurrencyItem
	{
		Guid Id { get; }
		SessionInfo SessionInfo { get; }
	}
}
