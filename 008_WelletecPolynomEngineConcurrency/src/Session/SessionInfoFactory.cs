/*
 * Builds a SessionInfo through a chain of overloads. Each overload fills in one default value:
 * ReadWrite mode, the process name from Welletec.Polynom.Common.Environment, then
 * Environment.UserName. The last overload sets ProcessName and UserName over the values the
 * constructor puts in by default.
 */
using System;

namespace Welletec.Polynom.Engine.Concurrency.Session
{
    public static class SessionInfoFactory
    {
        public static SessionInfo Create()
        {
            return Create(ConcurrencyMode.ReadWrite);
        }

        public static SessionInfo Create(ConcurrencyMode mode)
        {
            return Create(mode, Welletec.Polynom.Common.Environment.ProcessName);
        }

        public static SessionInfo Create(ConcurrencyMode mode, string processName)
        {
            return Create(mode, processName, Environment.UserName);
        }

        public static SessionInfo Create(ConcurrencyMode mode, string processName, string login)
        {
            return new SessionInfo(mode)
            {
                ProcessName = processName,
                UserName = login
            };
        }
    }
}
