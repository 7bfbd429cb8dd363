/*
 * Logging hooks for session closing and for exclusive-state changes, which take an Action.
 */
using System;

namespace Welletec.Polynom.Engine.Concurrency.Session
{
	public interface IObjectSpaceLogger
	{
		void LogSessionClosing();
		void LogSetExclusiveStateTrue(Action action);
		void LogSetExclusiveStateFalse(Action action);
	}
}
